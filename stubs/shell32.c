/* Stand-in for the Windows shell's shell32.dll, for FileTypeAssociationHelper under Mono: a
 * SHChangeNotify that tells nobody. Where SHELL32_LOG names a file, each notification is
 * appended to it as "SHChangeNotify <event> <flags>". Built as libshell32.so beside the library. */
#include <stdio.h>
#include <stdlib.h>

void SHChangeNotify(unsigned int eventId, unsigned int flags, void *item1, void *item2)
{
    const char *log = getenv("SHELL32_LOG");
    if (log != NULL) {
        FILE *file = fopen(log, "a");
        if (file != NULL) {
            fprintf(file, "SHChangeNotify %#x %u\n", eventId, flags);
            fclose(file);
        }
    }
}
