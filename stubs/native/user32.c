/* Stand-in for user32.dll (spelled User32 and User32.DLL by the code), whose windows Linux lacks.
 * Only the entry points the code calls. No window of this program is known by handle here, so:
 *   BOOL SetForegroundWindow(HWND window)                              done
 *   LRESULT SendMessage(HWND window, UINT msg, WPARAM w, LPARAM l)     no window to answer: 0
 *   HWND SetFocus(HWND window)                                         no earlier focus: NULL
 *   HWND SetActiveWindow(HWND window)                                  no earlier window: NULL
 *   BOOL BringWindowToTop(HWND window)                                 done */
#include <stddef.h>
#include <stdint.h>

int SetForegroundWindow(void *window)
{
    return 1;
}

intptr_t SendMessage(void *window, unsigned int msg, uintptr_t wParam, void *lParam)
{
    return 0;
}

void *SetFocus(void *window)
{
    return NULL;
}

void *SetActiveWindow(void *window)
{
    return NULL;
}

int BringWindowToTop(void *window)
{
    return 1;
}
