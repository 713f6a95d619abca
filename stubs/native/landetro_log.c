/* Stand-in for the native logger landetro_log.dll that NorveRio.LANDETROLog calls (UTF-16
 * strings, Cdecl). It appends one CSV line per entry to the log file it is given, in the data
 * folder: $SCHEDSCAN_DATA, or data/ beside this library. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <libgen.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>

#define MAX_LOGS 64

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static char *log_paths[MAX_LOGS];

/* UTF-16 to UTF-8, into a new buffer. */
static char *utf8(const uint16_t *s)
{
    size_t n = 0, i = 0;
    while (s && s[n]) n++;
    char *out = malloc(n * 3 + 1), *o = out;
    for (; i < n; i++) {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n) c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        if (c < 0x80) *o++ = c;
        else if (c < 0x800) { *o++ = 0xC0 | c >> 6; *o++ = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { *o++ = 0xE0 | c >> 12; *o++ = 0x80 | (c >> 6 & 0x3F); *o++ = 0x80 | (c & 0x3F); }
        else { *o++ = 0xF0 | c >> 18; *o++ = 0x80 | (c >> 12 & 0x3F); *o++ = 0x80 | (c >> 6 & 0x3F); *o++ = 0x80 | (c & 0x3F); }
    }
    *o = 0;
    return out;
}

static void data_folder(char *buf, size_t size)
{
    const char *env = getenv("SCHEDSCAN_DATA");
    if (env && *env) {
        snprintf(buf, size, "%s", env);
    } else {
        Dl_info info;
        char self[4096] = ".";
        if (dladdr((void *)data_folder, &info) && info.dli_fname) snprintf(self, sizeof self, "%s", info.dli_fname);
        snprintf(buf, size, "%s/data", dirname(self));
    }
    mkdir(buf, 0777);
}

static void append(uint32_t handle, const char *type, const uint16_t *source, const uint16_t *message)
{
    pthread_mutex_lock(&lock);
    if (handle >= 1 && handle <= MAX_LOGS && log_paths[handle - 1]) {
        FILE *f = fopen(log_paths[handle - 1], "a");
        if (f) {
            char stamp[32], *src = utf8(source), *msg = utf8(message), *p;
            struct timespec ts;
            clock_gettime(CLOCK_REALTIME, &ts);
            strftime(stamp, sizeof stamp, "%Y-%m-%d %H:%M:%S", localtime(&ts.tv_sec));
            fprintf(f, "%s.%03ld,%s,\"%s\",\"", stamp, ts.tv_nsec / 1000000, type, src);
            for (p = msg; *p; p++) {
                if (*p == '"') fputc('"', f);
                fputc(*p == '\n' ? ' ' : *p, f);
            }
            fputs("\"\n", f);
            fclose(f);
            free(src);
            free(msg);
        }
    }
    pthread_mutex_unlock(&lock);
}

int gfilog_start_ex_w(uintptr_t *handle, const uint16_t *request, const uint16_t *source, int locking,
                      const uint16_t *filename, const uint16_t *regkey, int output_type, int limit)
{
    char folder[4096], *name = utf8(filename);
    int slot, ok = 0;
    data_folder(folder, sizeof folder);
    pthread_mutex_lock(&lock);
    for (slot = 0; slot < MAX_LOGS && !ok; slot++) {
        if (!log_paths[slot]) {
            log_paths[slot] = malloc(strlen(folder) + strlen(name) + 2);
            sprintf(log_paths[slot], "%s/%s", folder, name);
            *handle = slot + 1;
            ok = 1;
        }
    }
    pthread_mutex_unlock(&lock);
    free(name);
    return ok;
}

int gfilog_AddLogEntry(uint32_t handle, uint32_t type, const uint16_t *source, const uint16_t *message)
{
    append(handle, type == 0 ? "Error" : type == 1 ? "Warning" : "Information", source, message);
    return 1;
}

int gfilog_log_w(uint32_t handle, uint32_t level, uint32_t last_error, void *exception, uint32_t exit_code,
                 const uint16_t *message, const uint16_t *csv_data)
{
    append(handle, "Trace", csv_data, message);
    return 1;
}

void gfilog_stop(uint32_t handle)
{
    pthread_mutex_lock(&lock);
    if (handle >= 1 && handle <= MAX_LOGS) {
        free(log_paths[handle - 1]);
        log_paths[handle - 1] = NULL;
    }
    pthread_mutex_unlock(&lock);
}
