/* Launcher of the scan engine stand-in: runs lnsscomm.exe (beside it) under Mono as its child and
 * waits for it, so that a process named lnsscomm exists, the name the page looks for (Mono names
 * its own processes after its binary). */
#include <limits.h>
#include <libgen.h>
#include <signal.h>
#include <stdio.h>
#include <stdlib.h>
#include <sys/prctl.h>
#include <sys/wait.h>
#include <unistd.h>

int main(int argc, char **argv)
{
    char self[PATH_MAX] = "", engine[PATH_MAX + 16];
    char **args = calloc(argc + 2, sizeof *args);
    int status = 0, i;
    pid_t child;
    if (readlink("/proc/self/exe", self, sizeof self - 1) < 0) return 127;
    snprintf(engine, sizeof engine, "%s/lnsscomm.exe", dirname(self));
    args[0] = "mono";
    args[1] = engine;
    for (i = 1; i < argc; i++) args[i + 1] = argv[i];
    child = fork();
    if (child == 0) {
        prctl(PR_SET_PDEATHSIG, SIGTERM);
        execvp("mono", args);
        _exit(127);
    }
    waitpid(child, &status, 0);
    return WIFEXITED(status) ? WEXITSTATUS(status) : 1;
}
