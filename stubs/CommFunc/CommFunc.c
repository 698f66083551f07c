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
#include <time.h>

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
    return *found ? (unsigned int)strtoul(buf, NULL, 10) : 0;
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

/* ---- Stored settings and driver switches (CommLibs.Common.DllInvoke) ---- */

/* Feature support: "<feature>Support" non-zero. */
int IsFeatureSupport(const char *feature)
{
    char key[128];
    int found;
    snprintf(key, sizeof key, "%sSupport", feature);
    return read_uint(key, &found) != 0;
}

/* Feature state: "<feature>State"; fails when the driver gives no answer (no line). */
int GetFeatureState(const char *feature, unsigned int *state)
{
    char key[128];
    int found;
    unsigned int value;
    snprintf(key, sizeof key, "%sState", feature);
    value = read_uint(key, &found);
    if (found)
        *state = value;
    return found;
}

int SetFeatureState(const char *feature, unsigned int state)
{
    char key[128];
    snprintf(key, sizeof key, "%sState", feature);
    return write_uint(key, state);
}

/* A stored text setting (install path, language code, BIOS id, sound file, program paths). */
int GetSetting(const char *name, char *buffer, int size)
{
    char value[LINE_MAX_LEN];
    if (!read_value(name, value, sizeof value) || value[0] == '\0' || (int)strlen(value) >= size)
        return 0;
    strcpy(buffer, value);
    return 1;
}

int SetSetting(const char *name, const char *value)
{
    return write_value(name, value);
}

/* ---- Camera (CommLibs.Camera) ---- */
static unsigned int frame_count;

static double now_ms(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return ts.tv_sec * 1000.0 + ts.tv_nsec / 1e6;
}

/* Starts capture at width x height and stores it as the registered size; fails with no camera, while another application holds it
 * ("CameraBusy=1"), or for a size that the camera does not list in "CameraSizes". */
int CameraStart(unsigned int width, unsigned int height)
{
    char sizes[LINE_MAX_LEN], wanted[32], *item = NULL;
    int found;
    snprintf(wanted, sizeof wanted, "%ux%u", width, height);
    if (IsFeatureSupport("Camera") && read_uint("CameraBusy", &found) == 0 && read_value("CameraSizes", sizes, sizeof sizes))
        for (item = strtok(sizes, ", "); item != NULL && strcmp(item, wanted) != 0; item = strtok(NULL, ", "))
            ;
    if (item == NULL)
        return 0;
    write_uint("CamRegWidth", width);
    write_uint("CamRegHeight", height);
    return write_uint("CameraRunning", 1);
}

int CameraStop(void)
{
    return write_uint("CameraRunning", 0);
}

/* Computes the next BGRA frame of width x height into buffer: a moving colour gradient, at most
 * 30 frames a second. Returns 0 while no new frame is due or the camera is not running. */
int CameraGetFrame(unsigned char *buffer, unsigned int width, unsigned int height)
{
    static double last;
    unsigned int x, y;
    int found;
    double now = now_ms();
    if (read_uint("CameraRunning", &found) == 0 || now - last < 33.0)
        return 0;
    last = now;
    frame_count++;
    for (y = 0; y < height; y++)
        for (x = 0; x < width; x++) {
            unsigned char *p = buffer + 4 * ((size_t)y * width + x);
            p[0] = (unsigned char)(x * 255 / width);
            p[1] = (unsigned char)(y * 255 / height);
            p[2] = (unsigned char)(frame_count * 4);
            p[3] = 255;
        }
    return 1;
}

/* Keeps the given frame bytes for SnapShot.exe in "<state file>.snapshot". */
int SaveTempSnapshot(const unsigned char *buffer, int size)
{
    char path[LINE_MAX_LEN];
    const char *state = getenv("COMMFUNC_STATE");
    FILE *f;
    if (state == NULL)
        return 0;
    snprintf(path, sizeof path, "%s.snapshot", state);
    if ((f = fopen(path, "wb")) == NULL)
        return 0;
    fwrite(buffer, 1, (size_t)size, f);
    fclose(f);
    return write_uint("TempSnapshotSize", (unsigned int)size);
}

/* Tuning range "<name>Range=min,max,delta,default" and the current value "<name>". */
int GetCameraRange(const char *name, int *min, int *max, int *delta, int *def, int *current)
{
    char key[128], value[256];
    int found;
    snprintf(key, sizeof key, "%sRange", name);
    if (!read_value(key, value, sizeof value) || sscanf(value, "%d,%d,%d,%d", min, max, delta, def) != 4)
        return 0;
    *current = (int)read_uint(name, &found);
    if (!found)
        *current = *def;
    return 1;
}

/* Writes a tuning value; 0 (S_OK) on success, E_FAIL without that range or outside it. */
unsigned int SetCameraValue(const char *name, int value)
{
    int min, max, delta, def, current;
    if (!GetCameraRange(name, &min, &max, &delta, &def, &current) || value < min || value > max
        || !write_uint(name, (unsigned int)value))
        return 0x80004005u;
    return 0;
}

/* Opens the camera driver's own settings dialog; recorded as "DriverSettingsOpened". */
unsigned int LaunchSettings2(void *hwnd)
{
    int found;
    (void)hwnd;
    if (!IsFeatureSupport("Camera"))
        return 0x80004005u;
    write_uint("DriverSettingsOpened", read_uint("DriverSettingsOpened", &found) + 1);
    return 0;
}

/* Virtual-camera driver: installed now when "ManualInstallState" is 1, else at the next restart. */
int InstallVCam(void)
{
    int found;
    if (read_uint("ManualInstallState", &found) == 1)
        return write_uint("VirtualCameraSupport", 1);
    return write_uint("VCamInstallPendingState", 1);
}

int UnInstallVCam(void)
{
    if (!IsFeatureSupport("VirtualCamera"))
        return 0;
    return write_uint("VirtualCameraSupport", 0);
}

/* ---- Audio endpoints and the test sound (CommLibs.Audio) ---- */

/* Endpoint volume 0.0-1.0: "SpeakerVolume" (render) or "MicVolume" (capture). 0 = S_OK. */
unsigned int GetEndpointVolume(int capture, float *volume)
{
    char value[64];
    if (!read_value(capture ? "MicVolume" : "SpeakerVolume", value, sizeof value))
        return 0x80004005u;
    *volume = strtof(value, NULL);
    return 0;
}

unsigned int SetEndpointVolume(int capture, float volume)
{
    char value[64];
    const char *key = capture ? "MicVolume" : "SpeakerVolume";
    if (!read_value(key, value, sizeof value) || volume < 0.0f || volume > 1.0f)
        return 0x80004005u;
    snprintf(value, sizeof value, "%.4f", volume);
    return write_value(key, value) ? 0 : 0x80004005u;
}

static unsigned int le32(const unsigned char *p)
{
    return p[0] | (p[1] << 8) | (p[2] << 16) | ((unsigned int)p[3] << 24);
}

/* Plays a .wav file: its length comes from the header (data size / byte rate); the end time is
 * kept as "SoundEnd" (ms since the epoch). Fails for a file that is not a PCM WAV. */
int PlaySoundFile(const char *path)
{
    unsigned char head[12], chunk[8], fmt[16];
    unsigned int rate = 0, size;
    struct timespec ts;
    char end[32];
    FILE *f = fopen(path, "rb");
    if (f == NULL)
        return 0;
    if (fread(head, 1, 12, f) != 12 || memcmp(head, "RIFF", 4) != 0 || memcmp(head + 8, "WAVE", 4) != 0) {
        fclose(f);
        return 0;
    }
    while (fread(chunk, 1, 8, f) == 8) {
        size = le32(chunk + 4);
        if (memcmp(chunk, "fmt ", 4) == 0 && size >= 16 && fread(fmt, 1, 16, f) == 16) {
            rate = (fmt[0] | fmt[1] << 8) == 1 ? le32(fmt + 8) : 0; /* format 1: PCM */
            fseek(f, (long)(size - 16 + (size & 1)), SEEK_CUR);
        } else if (memcmp(chunk, "data", 4) == 0 && rate != 0) {
            fclose(f);
            clock_gettime(CLOCK_REALTIME, &ts);
            snprintf(end, sizeof end, "%.0f", ts.tv_sec * 1000.0 + ts.tv_nsec / 1e6 + size * 1000.0 / rate);
            write_value("SoundFilePlaying", path);
            return write_value("SoundEnd", end);
        } else {
            fseek(f, (long)(size + (size & 1)), SEEK_CUR);
        }
    }
    fclose(f);
    return 0;
}

int StopSoundFile(void)
{
    return write_value("SoundEnd", "0");
}

/* True while the sound that was started last has not reached its end. */
int IsSoundPlaying(void)
{
    char value[64];
    struct timespec ts;
    if (!read_value("SoundEnd", value, sizeof value))
        return 0;
    clock_gettime(CLOCK_REALTIME, &ts);
    return strtod(value, NULL) > ts.tv_sec * 1000.0 + ts.tv_nsec / 1e6;
}
