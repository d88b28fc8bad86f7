/*
 * Stand-in for the modem lines (DTR, RTS, CTS, DSR, CD) of a COM port, for the socat ptys that stand
 * in for COM ports. Mono's SerialPort reads and sets these lines with the TIOCMGET, TIOCMSET,
 * TIOCMBIS and TIOCMBIC ioctls, which a real COM port and the driver's virtual one answer but a pty
 * refuses (ENOTTY). Preloaded into the program (LD_PRELOAD=libModemLines.so), this library passes
 * every ioctl to the C library; only where one of those four is refused on a terminal does it keep
 * the lines itself: DTR and RTS follow what the program sets, CTS, DSR and CD are raised as a
 * connected device raises them.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <termios.h>
#include <unistd.h>
#include <sys/ioctl.h>

#define MAX_FDS 4096
#define RAISED (TIOCM_CTS | TIOCM_DSR | TIOCM_CD)

static int lines[MAX_FDS];   /* DTR/RTS as set, per file descriptor */

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real)(int, unsigned long, ...);
    va_list ap;
    va_start(ap, request);
    void *arg = va_arg(ap, void *);
    va_end(ap);
    if (!real)
        real = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    int result = real(fd, request, arg);
    if (result == 0 || errno != ENOTTY || fd < 0 || fd >= MAX_FDS ||
        (request != TIOCMGET && request != TIOCMSET && request != TIOCMBIS && request != TIOCMBIC))
        return result;
    struct termios t;
    if (tcgetattr(fd, &t) != 0)
    {
        errno = ENOTTY;
        return result;
    }
    int *bits = (int *)arg, set = (bits ? *bits : 0) & (TIOCM_DTR | TIOCM_RTS);
    if (request == TIOCMGET)
        *bits = lines[fd] | RAISED;
    else if (request == TIOCMSET)
        lines[fd] = set;
    else if (request == TIOCMBIS)
        lines[fd] |= set;
    else
        lines[fd] &= ~set;
    errno = 0;
    return 0;
}
