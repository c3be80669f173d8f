/*
 * Stand-in for the null-modem cable between the PC and the AT-50 (see at50sim.py).
 * Mono's SerialPort sets and reads the modem lines (DTR/RTS, DSR/CTS/CD) with ioctl calls that a
 * pseudo-terminal refuses. Loaded with LD_PRELOAD into the process that opens the port, this lets
 * those calls succeed on a pseudo-terminal: what is set is kept, and what is read shows the
 * crossed lines of a null-modem cable (DTR -> DSR and CD, RTS -> CTS).
 * Build: gcc -shared -fPIC -o libnullmodem.so nullmodem.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

static int lines = TIOCM_DTR | TIOCM_RTS;

static int crossed(int own)
{
    int in = 0;
    if (own & TIOCM_DTR) in |= TIOCM_DSR | TIOCM_CD;
    if (own & TIOCM_RTS) in |= TIOCM_CTS;
    return own | in;
}

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, void *);
    va_list args;
    va_start(args, request);
    void *arg = va_arg(args, void *);
    va_end(args);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");

    int result = real_ioctl(fd, request, arg);
    if (result == 0 || (errno != ENOTTY && errno != EINVAL))
        return result;

    switch (request) {
    case TIOCMGET: *(int *)arg = crossed(lines); return 0;
    case TIOCMSET: lines = *(int *)arg; return 0;
    case TIOCMBIS: lines |= *(int *)arg; return 0;
    case TIOCMBIC: lines &= ~*(int *)arg; return 0;
    }
    return result;
}
