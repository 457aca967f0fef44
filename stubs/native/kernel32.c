/* Stand-in for kernel32's GetShortPathName, reached through the plug-ins' dllmap of kernel32.dll.
 * This file system has no short (8.3) names, so the short path of an existing file is its long path.
 * Like the real call it answers 0 for a path that does not exist, and the size needed when the
 * buffer is too small. Strings are UTF-8, as Mono passes CharSet.Auto strings on Unix. */
#include <string.h>
#include <unistd.h>

unsigned int GetShortPathName(const char *long_path, char *short_path, unsigned int size)
{
    size_t length;

    if (long_path == NULL || access(long_path, F_OK) != 0)
        return 0;

    length = strlen(long_path);
    if (short_path == NULL || length + 1 > size)
        return (unsigned int)(length + 1);

    memcpy(short_path, long_path, length + 1);
    return (unsigned int)length;
}
