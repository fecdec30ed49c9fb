/* Stand-in for the Toolhelp entry points of kernel32.dll, which Mono does not provide on Linux.
 * Only the entry points the code calls, with the ANSI layout (Mono marshals CharSet.Auto as UTF-8):
 *   HANDLE CreateToolhelp32Snapshot(DWORD flags, DWORD processId)
 *       a snapshot of the processes in /proc (the flags ask for processes)
 *   BOOL CloseHandle(HANDLE snapshot)
 *       frees the snapshot.
 *   BOOL Process32First(HANDLE snapshot, PROCESSENTRY32 *entry)
 *   BOOL Process32Next(HANDLE snapshot, PROCESSENTRY32 *entry)
 *       fill th32ProcessID and szExeFile (the file name of the executable; for a program run by
 *       mono, the .exe it runs) for the first or next process of the snapshot still running.
 *   BOOL GetDiskFreeSpaceEx(const char *directory, int64 *freeBytesForUser, int64 *totalBytes,
 *                           int64 *freeBytes)
 *       the free and total bytes of the file system that holds the directory, from statvfs
 *       (backslashes are taken as separators).
 *   BOOL Wow64DisableWow64FsRedirection(void **oldValue)
 *   BOOL Wow64RevertWow64FsRedirection(void *oldValue)
 *       no file system redirection on Linux: done, with a NULL old value. */
#include <ctype.h>
#include <dirent.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/statvfs.h>
#include <unistd.h>

#define MAX_PATH 260

typedef struct {
    uint32_t dwSize;
    uint32_t cntUsage;
    uint32_t th32ProcessID;
    uintptr_t th32DefaultHeapID;
    uint32_t th32ModuleID;
    uint32_t cntThreads;
    uint32_t th32ParentProcessID;
    int32_t pcPriClassBase;
    uint32_t dwFlags;
    char szExeFile[MAX_PATH];
} PROCESSENTRY32;

typedef struct {
    int count;
    int next;
    int pids[];
} Snapshot;

#include "procname.h"

void *CreateToolhelp32Snapshot(uint32_t flags, uint32_t processId)
{
    DIR *proc = opendir("/proc");
    struct dirent *entry;
    Snapshot *snapshot;
    int capacity = 0;

    if (proc == NULL)
        return (void *)-1; /* INVALID_HANDLE_VALUE */
    while ((entry = readdir(proc)) != NULL)
        capacity++;
    rewinddir(proc);
    if ((snapshot = calloc(1, sizeof(Snapshot) + capacity * sizeof(int))) == NULL) {
        closedir(proc);
        return (void *)-1;
    }
    while ((entry = readdir(proc)) != NULL && snapshot->count < capacity)
        if (isdigit((unsigned char)entry->d_name[0]))
            snapshot->pids[snapshot->count++] = atoi(entry->d_name);
    closedir(proc);
    return snapshot;
}

int Process32Next(void *handle, PROCESSENTRY32 *entry)
{
    Snapshot *snapshot = handle;
    char name[4096];

    if (handle == (void *)-1 || entry->dwSize < sizeof(PROCESSENTRY32))
        return 0;
    while (snapshot->next < snapshot->count) {
        int pid = snapshot->pids[snapshot->next++];
        if (process_name(pid, name, sizeof name)) {
            uint32_t size = entry->dwSize;
            memset(entry, 0, sizeof(PROCESSENTRY32));
            entry->dwSize = size;
            entry->th32ProcessID = pid;
            memcpy(entry->szExeFile, name, strnlen(name, MAX_PATH - 1));
            return 1;
        }
    }
    return 0;
}

int Process32First(void *handle, PROCESSENTRY32 *entry)
{
    if (handle != (void *)-1)
        ((Snapshot *)handle)->next = 0;
    return Process32Next(handle, entry);
}

int CloseHandle(void *handle)
{
    if (handle == (void *)-1)
        return 0;
    free(handle);
    return 1;
}

int GetDiskFreeSpaceEx(const char *directory, int64_t *freeBytesForUser, int64_t *totalBytes, int64_t *freeBytes)
{
    char path[4096];
    struct statvfs fs;
    size_t i;

    if (directory == NULL || directory[0] == '\0')
        directory = ".";
    strncpy(path, directory, sizeof path - 1);
    path[sizeof path - 1] = '\0';
    for (i = 0; path[i] != '\0'; i++)
        if (path[i] == '\\')
            path[i] = '/';
    if (statvfs(path, &fs) != 0)
        return 0;
    if (freeBytesForUser != NULL)
        *freeBytesForUser = (int64_t)fs.f_bavail * fs.f_frsize;
    if (totalBytes != NULL)
        *totalBytes = (int64_t)fs.f_blocks * fs.f_frsize;
    if (freeBytes != NULL)
        *freeBytes = (int64_t)fs.f_bfree * fs.f_frsize;
    return 1;
}

int Wow64DisableWow64FsRedirection(void **oldValue)
{
    if (oldValue != NULL)
        *oldValue = NULL;
    return 1;
}

int Wow64RevertWow64FsRedirection(void *oldValue)
{
    return 1;
}
