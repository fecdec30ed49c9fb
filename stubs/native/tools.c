/* Stand-in for the vendor's tools.dll (spelled tools.dll and Tools.dll by the code), which Linux
 * lacks. Only the entry points the code calls:
 *   BOOL IsProcessRunning(const char *appName)
 *       whether a process of that name runs, from /proc; the name is matched without regard to
 *       case, with or without ".exe". A program run by mono is named by the .exe it runs.
 *   char *GetURLProxy(const char *url, const char *host, const char *pacUrl)
 *       the proxy list a PAC script gives for the URL; there is no PAC engine here, so "DIRECT".
 *       The caller (Mono) frees the returned string. */
#include <ctype.h>
#include <dirent.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include <strings.h>

#include "procname.h"

int IsProcessRunning(const char *appName)
{
    DIR *proc = opendir("/proc");
    struct dirent *entry;
    char name[4096];
    size_t n = strlen(appName);
    int running = 0;

    if (proc == NULL)
        return 0;
    while (!running && (entry = readdir(proc)) != NULL) {
        if (!isdigit((unsigned char)entry->d_name[0]) || !process_name(atoi(entry->d_name), name, sizeof name))
            continue;
        running = strcasecmp(name, appName) == 0
            || (strlen(name) == n + 4 && strncasecmp(name, appName, n) == 0 && strcasecmp(name + n, ".exe") == 0);
    }
    closedir(proc);
    return running;
}

char *GetURLProxy(const char *url, const char *host, const char *pacUrl)
{
    return strdup("DIRECT");
}
