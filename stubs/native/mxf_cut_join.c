/* Stand-in for the native MXF cut/join engine (mxf_cut_join.dll). Instead of MXF essence, mux()
 * writes to the output a plain text cut list, one line per part with the source and the in and out
 * frames it received. It works through the parts in steps, reporting progress up to 100, so that
 * cancel() from another thread takes effect during the work. add_part() rejects a source it can't
 * open, and a source or output it can't open is an error logged at level 0 to the log handler.
 * Paths arrive as UTF-16 (CharSet.Unicode); log messages leave as UTF-8. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#define STEPS_PER_PART 10
#define STEP_MICROSECONDS 30000

typedef void (*progress_f)(unsigned int progress);
typedef void (*log_f)(int level, const char *message);

typedef struct part {
    char *path;
    int64_t in_frame;
    int64_t out_frame;
} part;

typedef struct cut_join {
    int wrapping;
    char *output;
    part *parts;
    size_t count;
    progress_f progress;
    log_f log;
    volatile int cancelled;
} cut_join;

/* UTF-16 to UTF-8, surrogate pairs included. */
static char *to_utf8(const uint16_t *text)
{
    size_t length = 0, i, o = 0;
    char *out;

    while (text[length])
        length++;
    out = malloc(length * 3 + 1);
    if (out == NULL)
        return NULL;
    for (i = 0; i < length; i++) {
        uint32_t c = text[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < length && text[i + 1] >= 0xDC00 && text[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (text[++i] - 0xDC00);
        if (c < 0x80) {
            out[o++] = (char)c;
        } else if (c < 0x800) {
            out[o++] = (char)(0xC0 | (c >> 6));
            out[o++] = (char)(0x80 | (c & 0x3F));
        } else if (c < 0x10000) {
            out[o++] = (char)(0xE0 | (c >> 12));
            out[o++] = (char)(0x80 | ((c >> 6) & 0x3F));
            out[o++] = (char)(0x80 | (c & 0x3F));
        } else {
            out[o++] = (char)(0xF0 | (c >> 18));
            out[o++] = (char)(0x80 | ((c >> 12) & 0x3F));
            out[o++] = (char)(0x80 | ((c >> 6) & 0x3F));
            out[o++] = (char)(0x80 | (c & 0x3F));
        }
    }
    out[o] = '\0';
    return out;
}

/* Logs "what 'path'" as an error and gives 0, the engine's failure. */
static int fail(cut_join *h, const char *what, const char *path)
{
    char message[1024];

    if (h->log) {
        snprintf(message, sizeof message, "%s '%s'", what, path);
        h->log(0, message);
    }
    return 0;
}

static int can_open(const char *path)
{
    FILE *file = fopen(path, "rb");

    if (file == NULL)
        return 0;
    fclose(file);
    return 1;
}

void *create(int wrapping, const uint16_t *output_path)
{
    cut_join *h;

    if (output_path == NULL || (h = calloc(1, sizeof(cut_join))) == NULL)
        return NULL;
    h->wrapping = wrapping;
    h->output = to_utf8(output_path);
    return h;
}

void register_progress(void *handle, progress_f progress)
{
    ((cut_join *)handle)->progress = progress;
}

void register_log(void *handle, log_f log)
{
    ((cut_join *)handle)->log = log;
}

int add_part(void *handle, const uint16_t *input_path, int64_t in_frame, int64_t out_frame)
{
    cut_join *h = handle;
    part *parts = realloc(h->parts, (h->count + 1) * sizeof(part));
    char *path;

    if (parts == NULL || input_path == NULL || (path = to_utf8(input_path)) == NULL)
        return 0;
    h->parts = parts;
    if (!can_open(path)) {
        fail(h, "Cannot open source", path);
        free(path);
        return 0;
    }
    parts[h->count].path = path;
    parts[h->count].in_frame = in_frame;
    parts[h->count].out_frame = out_frame;
    h->count++;
    return 1;
}

int mux(void *handle)
{
    cut_join *h = handle;
    size_t i;
    int step;
    FILE *out;

    for (i = 0; i < h->count; i++) {
        if (!can_open(h->parts[i].path))
            return fail(h, "Cannot open source", h->parts[i].path);
    }

    for (i = 0; i < h->count; i++) {
        for (step = 1; step <= STEPS_PER_PART; step++) {
            if (h->cancelled)
                return 0;
            usleep(STEP_MICROSECONDS);
            if (h->progress)
                h->progress((unsigned int)((i * STEPS_PER_PART + step) * 100 / (h->count * STEPS_PER_PART)));
        }
    }

    out = fopen(h->output, "w");
    if (out == NULL)
        return fail(h, "Cannot create output", h->output);
    for (i = 0; i < h->count; i++)
        fprintf(out, "%s\t%lld\t%lld\n", h->parts[i].path, (long long)h->parts[i].in_frame, (long long)h->parts[i].out_frame);
    return fclose(out) == 0;
}

int cancel(void *handle)
{
    ((cut_join *)handle)->cancelled = 1;
    return 1;
}

int destory(void *handle)
{
    cut_join *h = handle;
    size_t i;

    for (i = 0; i < h->count; i++)
        free(h->parts[i].path);
    free(h->parts);
    free(h->output);
    free(h);
    return 1;
}
