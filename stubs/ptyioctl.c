/*
 * Stand-in helper, not part of the program: lets Mono's SerialPort open a pseudo-terminal, the
 * link that the instrument stand-in sits on. SerialPort.Open sets the DTR and RTS lines, and a
 * pty refuses those modem-line ioctls with ENOTTY. This library, loaded with LD_PRELOAD, answers
 * only those requests with success when the real call fails that way, and hands every other call
 * to the real ioctl.
 *
 * Build: gcc -shared -fPIC -o libptyioctl.so ptyioctl.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <stddef.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, void *);
    va_list ap;
    void *arg;
    int result;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);

    if (real_ioctl == NULL)
    {
        real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    }

    result = real_ioctl(fd, request, arg);
    if (result == -1 && errno == ENOTTY &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC))
    {
        // No modem lines on a pty: report them all low.
        if (request == TIOCMGET)
        {
            *(int *)arg = 0;
        }
        return 0;
    }

    return result;
}
