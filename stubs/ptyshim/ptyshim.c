/* LD_PRELOAD shim so that Mono's SerialPort can open a pty (the socat pair that stands in for a serial line
 * to the controller): a pty has no modem lines, so the DTR/RTS ioctls fail with ENOTTY and SerialPort.Open
 * gives up ("Inappropriate ioctl for device"). Here TIOCMGET / TIOCMSET / TIOCMBIS / TIOCMBIC that fail with
 * ENOTTY succeed instead, TIOCMGET reporting no lines set; every other call is the real ioctl.
 * Built by build.sh: cc -shared -fPIC -o stubs/ptyshim/ptyshim.so stubs/ptyshim/ptyshim.c -ldl */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...) = 0;
    va_list ap;
    void *arg;
    int ret;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    ret = real_ioctl(fd, request, arg);
    if (ret == -1 && errno == ENOTTY
        && (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
        if (request == TIOCMGET && arg)
            *(int *)arg = 0;
        errno = 0;
        return 0;
    }
    return ret;
}
