// Stand-in for the device's clock. The start runs itself with this library preloaded (LD_PRELOAD), so that the wall clock the
// game reads (DateTime.Now: clock_gettime's CLOCK_REALTIME) is the host's plus the offset, in nanoseconds, that the start keeps
// in the 8-byte file DEVICE_CLOCK names: the game's time less the real time, so `wait` moves the device's clock with the game.
#define _GNU_SOURCE
#include <dlfcn.h>
#include <fcntl.h>
#include <stdlib.h>
#include <sys/mman.h>
#include <time.h>

static int (*host_clock)(clockid_t, struct timespec *);
static volatile long long none;
static volatile long long *offset;

int clock_gettime(clockid_t id, struct timespec *ts)
{
    if (!host_clock)
        host_clock = (int (*)(clockid_t, struct timespec *))dlsym(RTLD_NEXT, "clock_gettime");
    if (!offset)
    {
        const char *path = getenv("DEVICE_CLOCK");
        int fd = path ? open(path, O_RDONLY) : -1;
        void *map = fd < 0 ? MAP_FAILED : mmap(0, sizeof(long long), PROT_READ, MAP_SHARED, fd, 0);
        offset = map == MAP_FAILED ? &none : (volatile long long *)map;
    }
    int r = host_clock(id, ts);
    if (r == 0 && id == CLOCK_REALTIME)
    {
        long long t = ts->tv_sec * 1000000000LL + ts->tv_nsec + *offset;
        ts->tv_sec = t / 1000000000LL;
        ts->tv_nsec = t % 1000000000LL;
    }
    return r;
}
