/* Stand-in for shell32.dll (the Windows shell), which Linux lacks. Only the entry point the code
 * calls (Mono marshals the structure's strings as UTF-8):
 *   BOOL ShellExecuteEx(SHELLEXECUTEINFO *info)
 *       opens info->lpFile in the program the desktop has for it ("open" and "openas" alike):
 *       the file goes to xdg-open where there is one on the PATH, started on its own so that it
 *       outlives nothing and leaves no zombie behind. Backslashes in the path become slashes.
 *       Success sets hInstApp above 32, as Windows does. Without an opener the call fails as
 *       Windows fails to find a program: FALSE, hInstApp 2 (SE_ERR_FNF), last error 2. */
#include <errno.h>
#include <fcntl.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <sys/wait.h>
#include <unistd.h>

typedef struct {
    uint32_t cbSize;
    uint32_t fMask;
    void *hwnd;
    const char *lpVerb;
    const char *lpFile;
    const char *lpParameters;
    const char *lpDirectory;
    int32_t nShow;
    void *hInstApp;
    void *lpIDList;
    const char *lpClass;
    void *hkeyClass;
    uint32_t dwHotKey;
    void *hIcon;
    void *hProcess;
} SHELLEXECUTEINFO;

/* The full path of xdg-open on the PATH, or 0 when there is none. */
static int find_opener(char *opener, size_t size)
{
    const char *path = getenv("PATH");
    char dirs[8192], *dir, *rest;

    if (path == NULL || strlen(path) >= sizeof(dirs))
        return 0;
    strcpy(dirs, path);
    for (dir = strtok_r(dirs, ":", &rest); dir != NULL; dir = strtok_r(NULL, ":", &rest)) {
        if (strlen(dir) + strlen("/xdg-open") >= size)
            continue;
        strcpy(opener, dir);
        strcat(opener, "/xdg-open");
        if (access(opener, X_OK) == 0)
            return 1;
    }
    return 0;
}

int ShellExecuteEx(SHELLEXECUTEINFO *info)
{
    char opener[4096], *file, *c;
    pid_t child;
    int null;

    if (info->lpFile == NULL || !find_opener(opener, sizeof(opener))) {
        info->hInstApp = (void *)(intptr_t)2;
        errno = ENOENT;
        return 0;
    }
    info->hInstApp = (void *)(intptr_t)33;
    file = strdup(info->lpFile);
    if (file == NULL)
        return 1;
    for (c = file; *c != '\0'; c++)
        if (*c == '\\')
            *c = '/';

    /* The grandchild runs the opener; the child ends at once and is waited for here. */
    child = fork();
    if (child == 0) {
        setsid();
        if (fork() == 0) {
            null = open("/dev/null", O_RDWR);
            if (null >= 0) {
                dup2(null, 0);
                dup2(null, 1);
                dup2(null, 2);
            }
            execl(opener, "xdg-open", file, (char *)NULL);
            _exit(127);
        }
        _exit(0);
    }
    if (child > 0)
        waitpid(child, NULL, 0);
    free(file);
    return 1;
}
