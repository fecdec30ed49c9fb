/* Stand-in for the vendor's tools.dll (spelled tools.dll and Tools.dll by the code), which Linux
 * lacks. Only the entry points the code calls:
 *   BOOL IsProcessRunning(const char *appName)
 *       whether a process of that name runs, from /proc; the name is matched without regard to
 *       case, with or without ".exe". A program run by mono is named by the .exe it runs.
 *   char *GetURLProxy(const char *url, const char *host, const char *pacUrl)
 *       the proxy list that the proxy auto-config script at pacUrl (an http URL, fetched with a
 *       GET, or a file path) gives for the URL: FindProxyForURL(url, host), evaluated by Debian's
 *       pacparser; "INTERNET_PROXY_INFO_ERROR" when the script cannot be read or evaluated.
 *       The caller (Mono) frees the returned string. */
#include <ctype.h>
#include <dirent.h>
#include <netdb.h>
#include <pacparser.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include <strings.h>
#include <sys/socket.h>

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

/* The body of the answer 200 to a GET of an http URL, or NULL. */
static char *http_get(const char *url)
{
    const char *authority = url + strlen("http://"), *path = authority + strcspn(authority, "/");
    char host[256], port[8] = "80", *text = NULL, *body = NULL;
    size_t size = 0;
    int status, s;
    struct addrinfo *address;
    FILE *server = NULL;

    if (sscanf(authority, "%255[^:/]:%7[0-9]", host, port) < 1 || getaddrinfo(host, port, NULL, &address) != 0)
        return NULL;
    s = socket(address->ai_family, SOCK_STREAM, 0);
    if (s >= 0 && connect(s, address->ai_addr, address->ai_addrlen) == 0 && (server = fdopen(s, "r+")) != NULL) {
        /* HTTP/1.0: the server ends the answer by closing the connection. */
        fprintf(server, "GET %s HTTP/1.0\r\nHost: %.*s\r\n\r\n", *path ? path : "/", (int)(path - authority), authority);
        fflush(server);
        if (getdelim(&text, &size, '\0', server) > 0 && sscanf(text, "HTTP/%*s %d", &status) == 1 && status == 200
            && (body = strstr(text, "\r\n\r\n")) != NULL)
            body = strdup(body + 4);
        free(text);
        fclose(server);
    } else if (s >= 0)
        close(s);
    freeaddrinfo(address);
    return body;
}

char *GetURLProxy(const char *url, const char *host, const char *pacUrl)
{
    int http = strncasecmp(pacUrl, "http://", 7) == 0;
    char *script = http ? http_get(pacUrl) : NULL, *proxy = NULL;

    if ((!http || script != NULL) && pacparser_init()) {
        if (http ? pacparser_parse_pac_string(script) : pacparser_parse_pac_file(pacUrl))
            proxy = pacparser_find_proxy(url, host);
        /* The answer belongs to the script's context, which the cleanup ends. */
        proxy = proxy != NULL ? strdup(proxy) : NULL;
        pacparser_cleanup();
    }
    free(script);
    return proxy != NULL ? proxy : strdup("INTERNET_PROXY_INFO_ERROR");
}
