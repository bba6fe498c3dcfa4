/* Stand-in for PPMlangCS.DLL, the native multi-language string-table library that
 * WelvaDex.MLGDLL calls. It reads the program's .MLG tables, plain UTF-8 text with one
 * "<id> <NAME>=<text>" line per string (the name is the strID member and optional; lines
 * that do not start with a number are comments). Every call answers 1 on success, as
 * MLGDLL checks; strings go out as UTF-16, as its CharSet.Unicode marshalling expects. */
#define _GNU_SOURCE
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define MAX_TLS 64
static char g_files[MAX_TLS][4096]; /* the table chosen per TLS id (id = slot + 1) */
static int g_used[MAX_TLS];

/* TLS ids hand out a slot that keeps its table file. */
uint32_t InitializePPMlagTls(void)
{
    for (int i = 0; i < MAX_TLS; i++)
        if (!g_used[i]) { g_used[i] = 1; g_files[i][0] = 0; return (uint32_t)i + 1; }
    return 0;
}

static char *slot(uint32_t tls)
{
    return (tls >= 1 && tls <= MAX_TLS && g_used[tls - 1]) ? g_files[tls - 1] : NULL;
}

/* The path comes as UTF-16 and joined with '\' (Windows style); it is turned into UTF-8 with '/'. */
uint32_t SetMLGFile(uint32_t tls, const uint16_t *path)
{
    char *out = slot(tls);
    if (!out || !path) return 0;
    size_t n = 0;
    for (; *path; path++) {
        uint32_t c = *path;
        if (c >= 0xD800 && c < 0xDC00 && path[1] >= 0xDC00 && path[1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (*++path - 0xDC00);
        if (c == '\\') c = '/';
        if (n + 5 >= sizeof g_files[0]) return 0;
        if (c < 0x80) out[n++] = (char)c;
        else if (c < 0x800) { out[n++] = 0xC0 | (c >> 6); out[n++] = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { out[n++] = 0xE0 | (c >> 12); out[n++] = 0x80 | ((c >> 6) & 0x3F); out[n++] = 0x80 | (c & 0x3F); }
        else { out[n++] = 0xF0 | (c >> 18); out[n++] = 0x80 | ((c >> 12) & 0x3F); out[n++] = 0x80 | ((c >> 6) & 0x3F); out[n++] = 0x80 | (c & 0x3F); }
    }
    out[n] = 0;
    FILE *f = fopen(out, "rb");
    if (!f) { out[0] = 0; return 0; }
    fclose(f);
    return 1;
}

/* The shipped tables hold one language (English); any language id reads them. */
uint32_t SetActiveLanguage(uint32_t tls, uint32_t lang)
{
    (void)lang;
    return slot(tls) ? 1 : 0;
}

/* Copies string nID into buf, at most bufMax bytes with its terminating 0 (the caller passes
 * the StringBuilder's capacity times 2). Answers 1 when the id is in the table, else 0. */
uint32_t GetLanguageStringW(uint32_t tls, int32_t nID, uint16_t *buf, int32_t bufMax)
{
    char *file = slot(tls);
    int max = bufMax / 2;
    if (!file || !file[0] || !buf || max < 1) return 0;
    buf[0] = 0;
    FILE *f = fopen(file, "rb");
    if (!f) return 0;
    char *line = NULL;
    size_t cap = 0;
    uint32_t found = 0;
    while (!found && getline(&line, &cap, f) > 0) {
        char *p = line, *end;
        if ((unsigned char)p[0] == 0xEF && (unsigned char)p[1] == 0xBB && (unsigned char)p[2] == 0xBF) p += 3;
        long id = strtol(p, &end, 10);
        char *eq = strchr(end, '=');
        if (end == p || id != nID || !eq) continue;
        const unsigned char *s = (const unsigned char *)eq + 1;
        int n = 0;
        while (*s && *s != '\r' && *s != '\n') {
            uint32_t c = *s++;
            int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
            if (more) c &= 0x3F >> more;
            for (; more && (*s & 0xC0) == 0x80; more--) c = (c << 6) | (*s++ & 0x3F);
            if (c >= 0x10000) {
                if (n + 2 >= max) break;
                c -= 0x10000;
                buf[n++] = 0xD800 + (c >> 10);
                buf[n++] = 0xDC00 + (c & 0x3FF);
            } else {
                if (n + 1 >= max) break;
                buf[n++] = (uint16_t)c;
            }
        }
        buf[n] = 0;
        found = 1;
    }
    free(line);
    fclose(f);
    return found;
}
