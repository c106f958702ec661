/* Stand-in for Windows' kernel32 OpenProcess, ReadProcessMemory and WriteProcessMemory, with the
   int signatures that LGlib's DllImports declare, over Linux's process_vm_readv and
   process_vm_writev. A process handle is the process id. */
#define _GNU_SOURCE
#include <signal.h>
#include <stdint.h>
#include <sys/uio.h>

int OpenProcess(int dwDesiredAccess, int bInheritHandle, int dwProcessId)
{
    return kill(dwProcessId, 0) == 0 ? dwProcessId : 0;
}

static int move(int hProcess, int lpBaseAddress, void *lpBuffer, int nSize, int *count, int write)
{
    struct iovec local = { lpBuffer, (size_t)nSize };
    struct iovec remote = { (void *)(uintptr_t)(unsigned int)lpBaseAddress, (size_t)nSize };
    ssize_t moved = write ? process_vm_writev(hProcess, &local, 1, &remote, 1, 0)
                          : process_vm_readv(hProcess, &local, 1, &remote, 1, 0);
    *count = moved < 0 ? 0 : (int)moved;
    return moved == nSize;
}

int ReadProcessMemory(int hProcess, int lpBaseAddress, void *lpBuffer, int nSize, int *lpNumberOfBytesRead)
{
    return move(hProcess, lpBaseAddress, lpBuffer, nSize, lpNumberOfBytesRead, 0);
}

int WriteProcessMemory(int hProcess, int lpBaseAddress, void *lpBuffer, int nSize, int *lpNumberOfBytesWritten)
{
    return move(hProcess, lpBaseAddress, lpBuffer, nSize, lpNumberOfBytesWritten, 1);
}
