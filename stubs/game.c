/* Stand-in for the game process whose memory LGlib reads and writes. Built with -no-pie, so that
   its buffer lies below 2 GB, where LGlib's int addresses reach. It prints the buffer's address
   in hex and its content, then the content again for each line read on standard input. */
#include <stdio.h>

static char buffer[16] = "LGlib game data";

int main(void)
{
    char line[256];
    printf("%lx %s\n", (unsigned long)buffer, buffer);
    fflush(stdout);
    while (fgets(line, sizeof line, stdin))
    {
        printf("%s\n", buffer);
        fflush(stdout);
    }
    return 0;
}
