/* Stand-in for shell32.dll's SHGetSpecialFolderPath, which Mono lacks: built into libshell32.so
   next to the licence manager. CSIDL_SYSTEMX86 answers this machine's system library folder;
   any other folder is not known here. */
#include <string.h>

#define CSIDL_SYSTEMX86 0x0029
#define MAX_PATH 260

int SHGetSpecialFolderPath(void *hwndOwner, char *path, int folder, int create)
{
    (void)hwndOwner;
    (void)create;

    if (folder != CSIDL_SYSTEMX86)
    {
        return 0;
    }

    strncpy(path, "/usr/lib", MAX_PATH);
    return 1;
}
