/*
 * Stand-in for Windows' Shell32.dll, which is not part of this product: only
 * SHGetSpecialFolderPath, for the common documents folder that GenericUtilities.GetRootPath asks
 * for. The folder is $COMMON_DOCUMENTS, or $HOME when that is unset. Built by gcc into
 * libShell32.so, which Mono loads for [DllImport("Shell32.dll")] from a folder on LD_LIBRARY_PATH.
 */
#include <errno.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

#define CSIDL_COMMON_DOCUMENTS 0x002e
#define MAX_PATH 260

/* Creates the folder and any missing parents; 0 on success. */
static int make_dirs(const char *path)
{
    char buffer[MAX_PATH];
    char *p;

    strcpy(buffer, path);
    for (p = buffer + 1; *p; p++)
    {
        if (*p == '/')
        {
            *p = '\0';
            if (mkdir(buffer, 0777) != 0 && errno != EEXIST)
                return -1;
            *p = '/';
        }
    }
    return (mkdir(buffer, 0777) != 0 && errno != EEXIST) ? -1 : 0;
}

/* Writes the folder into path (room for MAX_PATH characters); 1 on success, 0 otherwise. */
int SHGetSpecialFolderPath(void *hwndOwner, char *path, int folder, int create)
{
    const char *dir;

    (void)hwndOwner;
    if (folder != CSIDL_COMMON_DOCUMENTS)
        return 0;

    dir = getenv("COMMON_DOCUMENTS");
    if (dir == NULL || *dir == '\0')
        dir = getenv("HOME");
    if (dir == NULL || strlen(dir) >= MAX_PATH)
        return 0;
    if (create && make_dirs(dir) != 0)
        return 0;

    strcpy(path, dir);
    return 1;
}
