/* Stand-in for Windows kernel32's INI functions on Linux.
   Mono loads it as libkernel32.so for [DllImport("kernel32")] and hands the
   strings over as UTF-8. Section and key names match case-insensitively, as
   on Windows; a NULL value deletes the key, a NULL key the section. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

/* Whole file as a NUL-terminated string, or NULL when it cannot be read. */
static char *read_all(const char *path)
{
    FILE *f = fopen(path, "rb");
    if (!f) return NULL;
    size_t cap = 4096, len = 0, n;
    char *s = malloc(cap);
    while (s && (n = fread(s + len, 1, cap - len - 1, f)) > 0)
        if ((len += n) == cap - 1) s = realloc(s, cap *= 2);
    fclose(f);
    if (s) s[len] = 0;
    return s;
}

/* Trims [*b, e) of blanks; returns the trimmed length. */
static size_t trim(const char **b, const char *e)
{
    while (*b < e && isspace((unsigned char)**b)) (*b)++;
    while (e > *b && isspace((unsigned char)e[-1])) e--;
    return e - *b;
}

static int same(const char *name, const char *b, size_t n)
{
    return strlen(name) == n && strncasecmp(name, b, n) == 0;
}

/* Is the line [b, e) a header? Sets *hit when it names section. */
static int header(const char *b, const char *e, const char *section, int *hit)
{
    trim(&b, e);
    if (b >= e || *b != '[') return 0;
    const char *end = memchr(b, ']', e - b);
    b++;
    *hit = end && section && same(section, b, trim(&b, end));
    return 1;
}

/* Is the line [b, e) "key=..."? Sets *val to the trimmed value. */
static int key_line(const char *b, const char *e, const char *key, const char **val, size_t *vn)
{
    const char *eq = memchr(b, '=', e - b);
    if (!eq || !key || !same(key, b, trim(&b, eq))) return 0;
    *val = eq + 1;
    *vn = trim(val, e);
    if (*vn >= 2 && (**val == '"' || **val == '\'') && (*val)[*vn - 1] == **val) {
        (*val)++;
        *vn -= 2;
    }
    return 1;
}

unsigned int GetPrivateProfileString(const char *section, const char *key, const char *def,
                                     char *buf, unsigned int size, const char *path)
{
    char *text = read_all(path);
    const char *val = def ? def : "";
    size_t n = strlen(val);
    int in = 0, hit;
    for (char *p = text; p && *p; ) {
        char *e = p + strcspn(p, "\n");
        if (header(p, e, section, &hit)) in = hit;
        else if (in && key_line(p, e, key, &val, &n)) break;
        p = *e ? e + 1 : e;
    }
    if (!buf || size == 0) { free(text); return 0; }
    if (n > size - 1) {
        n = size - 1;
        while (n > 0 && ((unsigned char)val[n] & 0xC0) == 0x80) n--; /* keep whole UTF-8 chars */
    }
    memmove(buf, val, n);
    buf[n] = 0;
    free(text);
    return n;
}

/* Puts "key=val" (key: kn bytes) at at, moving the text up to *end along. */
static void put_key(char *at, char **end, const char *key, size_t kn, const char *val, const char *nl)
{
    size_t vn = strlen(val), add = kn + 1 + vn + strlen(nl);
    memmove(at + add, at, *end - at);
    memcpy(at, key, kn);
    at[kn] = '=';
    memcpy(at + kn + 1, val, vn);
    memcpy(at + kn + 1 + vn, nl, strlen(nl));
    *end += add;
}

int WritePrivateProfileString(const char *section, const char *key, const char *val, const char *path)
{
    if (!section) return 0;
    char *text = read_all(path);
    if (!text) text = calloc(1, 1);
    const char *nl = strstr(text, "\r\n") ? "\r\n" : "\n";
    size_t cap = strlen(text) + strlen(section) + (key ? strlen(key) : 0) + (val ? strlen(val) : 0) + 16;
    char *out = malloc(cap), *o = out, *ins = out; /* ins: after the section's last non-blank line */
    int in = 0, found = 0, done = !key, hit;
    const char *v;
    size_t vn;
    for (char *p = text; *p; ) {
        char *e = p + strcspn(p, "\n"), *next = *e ? e + 1 : e;
        const char *b = p;
        int is_header = header(p, e, section, &hit);
        if (is_header && in && !done) { /* key not in the section: add it at its end */
            if (val) put_key(ins, &o, key, strlen(key), val, nl);
            done = 1;
        }
        if (is_header) { in = hit; found |= hit; }
        if (in && !key) { p = next; continue; }                 /* delete the section */
        if (in && !done && !is_header && key_line(p, e, key, &v, &vn)) {
            if (val) put_key(o, &o, b, trim(&b, memchr(p, '=', e - p)), val, nl); /* replace the value */
            done = 1;                                            /* or delete the key */
            p = next;
            continue;
        }
        memcpy(o, p, next - p);
        o += next - p;
        if (*e == 0) { memcpy(o, nl, strlen(nl)); o += strlen(nl); } /* last line had no newline */
        if (in && (is_header || trim(&b, e))) ins = o;
        p = next;
    }
    if (!done && val) {
        if (in) put_key(ins, &o, key, strlen(key), val, nl); /* the section is the last one */
        else if (!found) o += sprintf(o, "[%s]%s%s=%s%s", section, nl, key, val, nl);
    }
    free(text);
    FILE *f = fopen(path, "wb");
    int ok = f && fwrite(out, 1, o - out, f) == (size_t)(o - out);
    if (f && fclose(f) != 0) ok = 0;
    free(out);
    return ok;
}
