/*
 * Stand-in for PlaySound from Windows CE's CoreDll.dll, which DVR Viewer calls to sound the
 * alarm. Built as libCoreDll.so beside DVRViewer.exe, where Mono finds it for
 * DllImport("CoreDll.dll"). It plays nothing and needs no sound device: it checks that the file
 * is a RIFF/WAVE file and tells on standard error what it was asked to play.
 */
#include <stdio.h>
#include <string.h>

int PlaySound(const char *sound, void *module, int flags)
{
    char header[12];
    size_t got = 0;
    FILE *file = sound != NULL ? fopen(sound, "rb") : NULL;

    (void)module;
    if (file != NULL)
    {
        got = fread(header, 1, sizeof header, file);
        fclose(file);
    }
    if (got < sizeof header || memcmp(header, "RIFF", 4) != 0 || memcmp(header + 8, "WAVE", 4) != 0)
    {
        fprintf(stderr, "PlaySound %s: not a readable WAVE file\n", sound != NULL ? sound : "(null)");
        return 0;
    }
    fprintf(stderr, "PlaySound %s flags 0x%x\n", sound, (unsigned int)flags);
    return 1;
}
