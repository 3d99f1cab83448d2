/* Stand-in for Windows' kernel32.dll: the last-error value is the thread's errno, which .NET reads
   back as Marshal.GetLastWin32Error for imports declared with SetLastError = true. */
#include <errno.h>
#include <stdint.h>

void SetLastError(uint32_t code) { errno = (int)code; }
