/* Stand-in for mpr.dll (Windows networking), which Linux lacks. Only the entry point the code
 * calls (Mono marshals CharSet.Auto strings as UTF-8):
 *   DWORD WNetGetConnection(const char *localName, char *remoteName, DWORD *length)
 *       the UNC share a drive letter is connected to. Linux has no drive letters; as for the
 *       Win32_LogicalDisk stand-in, "C:" is the root "/" and no other letter exists. When "/" is an
 *       SMB mount (cifs, smb3) of //server/share, the answer is \\server\share; otherwise the drive
 *       is local and the answer ERROR_NOT_CONNECTED, as Windows gives for a local drive. */
#include <ctype.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>

#define NO_ERROR 0
#define ERROR_MORE_DATA 234
#define ERROR_BAD_DEVICE 1200
#define ERROR_NOT_CONNECTED 2250

uint32_t WNetGetConnection(const char *localName, char *remoteName, uint32_t *length)
{
    char source[4096], target[4096], type[256], share[4096] = "";
    FILE *mounts;

    if (strlen(localName) != 2 || !isalpha((unsigned char)localName[0]) || localName[1] != ':')
        return ERROR_BAD_DEVICE;
    if (toupper((unsigned char)localName[0]) != 'C' || (mounts = fopen("/proc/mounts", "r")) == NULL)
        return ERROR_NOT_CONNECTED;
    /* The last mount on "/" is the one in use. */
    while (fscanf(mounts, "%4095s %4095s %255s %*[^\n]", source, target, type) == 3) {
        if (strcmp(target, "/") != 0)
            continue;
        share[0] = '\0';
        if ((strcmp(type, "cifs") == 0 || strcmp(type, "smb3") == 0) && strncmp(source, "//", 2) == 0) {
            /* /proc/mounts writes a space as \040; Windows writes the share with backslashes. */
            char *in = source, *out = share;
            for (; *in; out++) {
                if (in[0] == '\\' && isdigit((unsigned char)in[1])) {
                    *out = (char)((in[1] - '0') * 64 + (in[2] - '0') * 8 + (in[3] - '0'));
                    in += 4;
                } else {
                    *out = *in == '/' ? '\\' : *in;
                    in++;
                }
            }
            *out = '\0';
        }
    }
    fclose(mounts);
    if (share[0] == '\0')
        return ERROR_NOT_CONNECTED;
    if (*length < strlen(share) + 1) {
        *length = strlen(share) + 1;
        return ERROR_MORE_DATA;
    }
    strcpy(remoteName, share);
    return NO_ERROR;
}
