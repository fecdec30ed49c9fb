/* Shared by the native stand-ins that list processes (tools.c, kernel32.c). */
#include <stdio.h>
#include <string.h>
#include <strings.h>
#include <unistd.h>

/* The name of process pid, as ProcessRunningUtil's other checks see it: the file name of its
 * executable, else of argv[0], else its kernel name; for mono, the .exe it runs. */
static int process_name(int pid, char *name, size_t size)
{
    char path[64], buffer[4096];
    ssize_t length;
    FILE *file;

    snprintf(path, sizeof path, "/proc/%d/cmdline", pid);
    if ((file = fopen(path, "r")) == NULL)
        return 0;
    length = fread(buffer, 1, sizeof buffer - 1, file);
    fclose(file);
    buffer[length] = '\0';

    snprintf(path, sizeof path, "/proc/%d/exe", pid);
    ssize_t linked = readlink(path, name, size - 1);
    if (linked > 0)
        name[linked] = '\0';
    else if (length > 0)
        snprintf(name, size, "%s", buffer);
    else {
        snprintf(path, sizeof path, "/proc/%d/comm", pid);
        if ((file = fopen(path, "r")) == NULL || fgets(name, size, file) == NULL) {
            if (file) fclose(file);
            return 0;
        }
        fclose(file);
        name[strcspn(name, "\n")] = '\0';
    }
    char *base = strrchr(name, '/');
    if (base != NULL)
        memmove(name, base + 1, strlen(base));

    if (strncmp(name, "mono", 4) == 0) {
        for (char *arg = buffer; arg < buffer + length; arg += strlen(arg) + 1) {
            size_t n = strlen(arg);
            if (n > 4 && strcasecmp(arg + n - 4, ".exe") == 0) {
                base = strrchr(arg, '/');
                snprintf(name, size, "%s", base ? base + 1 : arg);
                break;
            }
        }
    }
    return 1;
}
