/* Stand-in for Windows' winmm.dll PlaySoundA, with the signature that LGlib's DllImport declares.
   There is no sound device: for a RIFF/WAVE image in memory (SND_MEMORY) it writes one line to
   standard error saying what it plays, and returns 1; otherwise 0. */
#include <stdio.h>
#include <string.h>

#define SND_MEMORY 0x4

static unsigned int le(const unsigned char *p, int n)
{
    unsigned int value = 0;
    while (n--) value = value << 8 | p[n];
    return value;
}

int PlaySoundA(const unsigned char *lpData, int hModule, int dwFlags)
{
    const unsigned char *fmt = NULL, *p, *end;
    if (!(dwFlags & SND_MEMORY) || !lpData || memcmp(lpData, "RIFF", 4) || memcmp(lpData + 8, "WAVE", 4))
        return 0;
    end = lpData + 8 + le(lpData + 4, 4);
    for (p = lpData + 12; p + 8 <= end; p += 8 + ((le(p + 4, 4) + 1) & ~1u))
    {
        if (!memcmp(p, "fmt ", 4)) fmt = p + 8;
        else if (!memcmp(p, "data", 4) && fmt)
        {
            fprintf(stderr, "winmm stand-in: plays %u bytes of WAVE, %u channel(s), %u Hz, %u bits\n",
                    le(p + 4, 4), le(fmt + 2, 2), le(fmt + 4, 4), le(fmt + 14, 2));
            return 1;
        }
    }
    return 0;
}
