/*
 * Stand-in for the maker's native CommFunc.dll, which is not available here (a device stand-in).
 * Built with gcc as libCommFunc.so next to each program and test that loads it; Mono maps
 * "CommFunc.dll" to it. Every value that the callers set or ask for is a "name=value" line in a
 * plain text file whose path is the environment variable COMMFUNC_STATE: a Set writes the line,
 * a Get or Is... reads it; an absent line means unsupported / 0 / not found.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define LINE_MAX_LEN 1100

/* Reads the value of name into out; returns 1 when the line exists. */
static int read_value(const char *name, char *out, size_t size)
{
    const char *path = getenv("COMMFUNC_STATE");
    char line[LINE_MAX_LEN];
    size_t len = strlen(name);
    int found = 0;
    FILE *f;
    if (path == NULL || (f = fopen(path, "r")) == NULL)
        return 0;
    while (fgets(line, sizeof line, f) != NULL) {
        if (strncmp(line, name, len) == 0 && line[len] == '=') {
            line[strcspn(line, "\r\n")] = '\0';
            snprintf(out, size, "%s", line + len + 1);
            found = 1;
        }
    }
    fclose(f);
    return found;
}

/* Writes name=value, keeping every other line; returns 1 on success. */
static int write_value(const char *name, const char *value)
{
    const char *path = getenv("COMMFUNC_STATE");
    char line[LINE_MAX_LEN];
    char *kept = NULL;
    size_t used = 0, len = strlen(name);
    FILE *f;
    if (path == NULL)
        return 0;
    if ((f = fopen(path, "r")) != NULL) {
        while (fgets(line, sizeof line, f) != NULL) {
            size_t n = strlen(line);
            if (strncmp(line, name, len) == 0 && line[len] == '=')
                continue;
            kept = realloc(kept, used + n + 1);
            memcpy(kept + used, line, n + 1);
            used += n;
        }
        fclose(f);
    }
    if ((f = fopen(path, "w")) == NULL) {
        free(kept);
        return 0;
    }
    if (kept != NULL)
        fputs(kept, f);
    fprintf(f, "%s=%s\n", name, value);
    fclose(f);
    free(kept);
    return 1;
}

static unsigned int read_uint(const char *name, int *found)
{
    char buf[64];
    *found = read_value(name, buf, sizeof buf);
    return *found ? (unsigned int)strtoul(buf, NULL, 0) : 0;
}

static int write_uint(const char *name, unsigned int value)
{
    char buf[32];
    snprintf(buf, sizeof buf, "%u", value);
    return write_value(name, buf);
}

/* LyncCam: records that the Lync client's camera was switched away from the virtual camera. */
int SetLyncCamState(unsigned int state)
{
    return write_uint("LyncCamState", state);
}
