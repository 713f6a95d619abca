/* Stand-in for the kernel32 named-pipe functions that the page's pipe listener calls. A pipe
 * \\.\pipe\NAME is a Unix socket at $TMPDIR/CoreFxPipe_NAME, where Mono's System.IO.Pipes
 * clients look for it. A handle holds the listening socket and the connected client. */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <sys/un.h>
#include <unistd.h>

#define ERROR_PIPE_BUSY 231

typedef struct {
    int listen_fd;
    int client_fd;
    struct sockaddr_un addr;
} pipe_handle;

intptr_t CreateNamedPipe(const char *name, uint32_t open_mode, uint32_t pipe_mode, uint32_t max_instances,
                         uint32_t out_size, uint32_t in_size, uint32_t timeout, void *security)
{
    const char *base = strrchr(name, '\\'), *tmp = getenv("TMPDIR");
    pipe_handle *p = calloc(1, sizeof *p);
    p->client_fd = -1;
    p->addr.sun_family = AF_UNIX;
    snprintf(p->addr.sun_path, sizeof p->addr.sun_path, "%s/CoreFxPipe_%s", tmp && *tmp ? tmp : "/tmp", base ? base + 1 : name);
    p->listen_fd = socket(AF_UNIX, SOCK_STREAM, 0);
    if (bind(p->listen_fd, (struct sockaddr *)&p->addr, sizeof p->addr) != 0 && errno == EADDRINUSE) {
        /* A pipe does not outlive its process: a socket nobody listens on any more is replaced. */
        int probe = socket(AF_UNIX, SOCK_STREAM, 0);
        int alive = connect(probe, (struct sockaddr *)&p->addr, sizeof p->addr) == 0;
        close(probe);
        if (!alive) {
            unlink(p->addr.sun_path);
            if (bind(p->listen_fd, (struct sockaddr *)&p->addr, sizeof p->addr) == 0) goto bound;
        } else {
            errno = ERROR_PIPE_BUSY;
        }
        close(p->listen_fd);
        free(p);
        return -1;
    }
bound:
    listen(p->listen_fd, max_instances);
    return (intptr_t)p;
}

int ConnectNamedPipe(intptr_t handle, void *overlapped)
{
    pipe_handle *p = (pipe_handle *)handle;
    p->client_fd = accept(p->listen_fd, NULL, NULL);
    return p->client_fd >= 0;
}

/* One message: a single receive, as a message-mode pipe gives. */
int ReadFile(intptr_t handle, uint8_t *buffer, uint32_t to_read, uint32_t *read, void *overlapped)
{
    pipe_handle *p = (pipe_handle *)handle;
    ssize_t n = recv(p->client_fd, buffer, to_read, 0);
    *read = n > 0 ? (uint32_t)n : 0;
    return n > 0;
}

int WriteFile(intptr_t handle, const uint8_t *buffer, uint32_t count, uint32_t *written, void *overlapped)
{
    pipe_handle *p = (pipe_handle *)handle;
    ssize_t n = send(p->client_fd, buffer, count, MSG_NOSIGNAL);
    *written = n > 0 ? (uint32_t)n : 0;
    return n == (ssize_t)count;
}

int DisconnectNamedPipe(intptr_t handle)
{
    pipe_handle *p = (pipe_handle *)handle;
    if (p->client_fd >= 0) close(p->client_fd);
    p->client_fd = -1;
    return 1;
}

int CloseHandle(intptr_t handle)
{
    pipe_handle *p = (pipe_handle *)handle;
    close(p->listen_fd);
    unlink(p->addr.sun_path);
    free(p);
    return 1;
}

void SetLastError(uint32_t code)
{
    errno = code;
}
