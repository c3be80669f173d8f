/*
 * Stand-in for the null-modem cable between the PC and the AT-50 (see at50sim.py).
 * Mono's SerialPort sets and reads the modem lines (DTR/RTS, DSR/CTS/CD) with ioctl calls that a
 * pseudo-terminal refuses. Loaded with LD_PRELOAD into the process that opens the port, this lets
 * those calls succeed on a pseudo-terminal: what is set is kept, and what is read shows the
 * crossed lines of a null-modem cable (DTR -> DSR and CD, RTS -> CTS).
 * A pseudo-terminal carries no parity bit either: the kernel drops PARENB, and tcsetattr answers
 * EINVAL for it from the port's second open on. When the real call fails so for settings that ask
 * for parity, the same settings are applied without the parity bits and success is reported, as a
 * real serial port keeps them.
 * Build: gcc -shared -fPIC -o libnullmodem.so nullmodem.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <termios.h>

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

int tcsetattr(int fd, int actions, const struct termios *settings)
{
    static int (*real_tcsetattr)(int, int, const struct termios *);
    if (!real_tcsetattr)
        real_tcsetattr = (int (*)(int, int, const struct termios *))dlsym(RTLD_NEXT, "tcsetattr");

    int result = real_tcsetattr(fd, actions, settings);
    if (result == 0 || errno != EINVAL || !(settings->c_cflag & PARENB))
        return result;

    struct termios without_parity = *settings;
    without_parity.c_cflag &= ~(PARENB | PARODD);
    return real_tcsetattr(fd, actions, &without_parity);
}
