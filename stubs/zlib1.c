/* Shim for zlib1.dll: compress2 and uncompress with the int lengths that LGlib's DllImports
   declare, handed on to the system zlib, whose lengths are uLong (64 bits on Linux). */
#include <zlib.h>

int zlib1_compress2(Bytef *dest, int *destLen, const Bytef *source, int sourceLen, int level)
{
    uLongf length = (uLongf)*destLen;
    int result = compress2(dest, &length, source, (uLong)sourceLen, level);
    *destLen = (int)length;
    return result;
}

int zlib1_uncompress(Bytef *dest, int *destLen, const Bytef *source, int sourceLen)
{
    uLongf length = (uLongf)*destLen;
    int result = uncompress(dest, &length, source, (uLong)sourceLen);
    *destLen = (int)length;
    return result;
}
