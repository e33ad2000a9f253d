/* Stand-in for the Windows DDE management library (the DDEML part of user32.dll): in-process DDE between the QUIK DDE export stand-in and the DDE server, callbacks made on the caller's thread. */
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef uintptr_t HANDLE_T; /* HSZ, HCONV, HDDEDATA */
typedef HANDLE_T (*dde_cb)(uint32_t type, uint32_t fmt, HANDLE_T conv, HANDLE_T hsz1, HANDLE_T hsz2, HANDLE_T data, uintptr_t d1, uintptr_t d2);

enum { XTYP_CONNECT = 0x1062, XTYP_CONNECT_CONFIRM = 0x8072, XTYP_DISCONNECT = 0x00C2, XTYP_POKE = 0x4090 };
enum { DNS_REGISTER = 1, DNS_UNREGISTER = 2, DDE_FACK = 0x8000 };
enum { DMLERR_INVALIDPARAMETER = 0x4006, DMLERR_NOTPROCESSED = 0x4009, DMLERR_NO_CONV_ESTABLISHED = 0x400A, DMLERR_UNFOUND_QUEUE_ID = 0x4011 };

#define MAX 256

typedef struct { dde_cb cb; uint32_t last_error; int used; } inst_t;
typedef struct { uint32_t inst; HANDLE_T service; } service_t;
typedef struct { uint32_t client, server; HANDLE_T topic, service; int used; } conv_t;
typedef struct { unsigned char *bytes; uint32_t size; } data_t;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static inst_t insts[MAX];
static service_t services[MAX];
static conv_t convs[MAX];
static char *strings[MAX * 4];
static char *formats[MAX];
static int nservices, nstrings, nformats;

static char *utf16_to_utf8(const uint16_t *w)
{
    size_t n = 0;
    while (w[n])
        n++;
    char *s = malloc(n * 3 + 1), *p = s;
    for (size_t i = 0; i < n; i++) {
        uint16_t c = w[i];
        if (c < 0x80)
            *p++ = (char)c;
        else if (c < 0x800) {
            *p++ = (char)(0xC0 | (c >> 6));
            *p++ = (char)(0x80 | (c & 0x3F));
        } else {
            *p++ = (char)(0xE0 | (c >> 12));
            *p++ = (char)(0x80 | ((c >> 6) & 0x3F));
            *p++ = (char)(0x80 | (c & 0x3F));
        }
    }
    *p = 0;
    return s;
}

/* DDE names compare without regard to case; a name keeps one handle */
static HANDLE_T intern(char *s)
{
    pthread_mutex_lock(&lock);
    for (int i = 0; i < nstrings; i++)
        if (!strcasecmp(strings[i], s)) {
            pthread_mutex_unlock(&lock);
            free(s);
            return (HANDLE_T)(i + 1);
        }
    HANDLE_T h = 0;
    if (nstrings < MAX * 4) {
        strings[nstrings++] = s;
        h = (HANDLE_T)nstrings;
    } else
        free(s);
    pthread_mutex_unlock(&lock);
    return h;
}

static const char *name_of(HANDLE_T h)
{
    return h >= 1 && h <= (HANDLE_T)nstrings ? strings[h - 1] : NULL;
}

static inst_t *inst(uint32_t id)
{
    return id >= 1 && id <= MAX && insts[id - 1].used ? &insts[id - 1] : NULL;
}

uint32_t DdeInitializeW(uint32_t *id, dde_cb cb, uint32_t cmd, uint32_t reserved)
{
    (void)cmd;
    (void)reserved;
    pthread_mutex_lock(&lock);
    for (int i = 0; i < MAX; i++)
        if (!insts[i].used) {
            insts[i] = (inst_t){ cb, 0, 1 };
            *id = (uint32_t)(i + 1);
            pthread_mutex_unlock(&lock);
            return 0;
        }
    pthread_mutex_unlock(&lock);
    return DMLERR_UNFOUND_QUEUE_ID;
}

uint32_t DdeInitializeA(uint32_t *id, dde_cb cb, uint32_t cmd, uint32_t reserved) { return DdeInitializeW(id, cb, cmd, reserved); }

HANDLE_T DdeCreateStringHandleW(uint32_t id, const uint16_t *s, int codepage)
{
    (void)codepage;
    return inst(id) && s ? intern(utf16_to_utf8(s)) : 0;
}

HANDLE_T DdeCreateStringHandleA(uint32_t id, const char *s, int codepage)
{
    (void)codepage;
    return inst(id) && s ? intern(strdup(s)) : 0;
}

uint32_t DdeQueryStringA(uint32_t id, HANDLE_T hsz, char *out, uint32_t max, int codepage)
{
    (void)id;
    (void)codepage;
    const char *s = name_of(hsz);
    if (!s)
        return 0;
    if (out && max > 0) {
        strncpy(out, s, max - 1);
        out[max - 1] = 0;
    }
    return (uint32_t)strlen(s);
}

uint32_t DdeQueryStringW(uint32_t id, HANDLE_T hsz, uint16_t *out, uint32_t max, int codepage)
{
    (void)id;
    (void)codepage;
    const unsigned char *s = (const unsigned char *)name_of(hsz);
    uint32_t n = 0;
    if (!s)
        return 0;
    while (*s) {
        uint16_t c = *s < 0x80 ? *s : *s < 0xE0 ? (uint16_t)(((s[0] & 0x1F) << 6) | (s[1] & 0x3F))
                                                 : (uint16_t)(((s[0] & 0x0F) << 12) | ((s[1] & 0x3F) << 6) | (s[2] & 0x3F));
        s += *s < 0x80 ? 1 : *s < 0xE0 ? 2 : 3;
        if (out && n + 1 < max)
            out[n] = c;
        n++;
    }
    if (out && max > 0)
        out[n < max ? n : max - 1] = 0;
    return n;
}

int DdeFreeStringHandle(uint32_t id, HANDLE_T hsz) { (void)id; return name_of(hsz) != NULL; }
int DdeKeepStringHandle(uint32_t id, HANDLE_T hsz) { (void)id; return name_of(hsz) != NULL; }

HANDLE_T DdeNameService(uint32_t id, HANDLE_T hsz1, HANDLE_T hsz2, uint32_t cmd)
{
    (void)hsz2;
    HANDLE_T ok = 0;
    pthread_mutex_lock(&lock);
    if (inst(id) && (cmd & DNS_REGISTER) && name_of(hsz1) && nservices < MAX) {
        services[nservices++] = (service_t){ id, hsz1 };
        ok = 1;
    } else if (inst(id) && (cmd & DNS_UNREGISTER)) {
        for (int i = nservices - 1; i >= 0; i--)
            if (services[i].inst == id && (!hsz1 || services[i].service == hsz1)) {
                services[i] = services[--nservices];
                ok = 1;
            }
    }
    pthread_mutex_unlock(&lock);
    return ok;
}

uint32_t DdeGetLastError(uint32_t id)
{
    inst_t *i = inst(id);
    uint32_t e = i ? i->last_error : DMLERR_INVALIDPARAMETER;
    if (i)
        i->last_error = 0;
    return e;
}

HANDLE_T DdeConnect(uint32_t id, HANDLE_T service, HANDLE_T topic, void *context)
{
    (void)context;
    inst_t *client = inst(id);
    uint32_t server = 0;
    if (!client)
        return 0;
    pthread_mutex_lock(&lock);
    for (int i = 0; i < nservices; i++)
        if (services[i].service == service)
            server = services[i].inst;
    pthread_mutex_unlock(&lock);
    inst_t *s = inst(server);
    if (!s || !s->cb(XTYP_CONNECT, 0, 0, topic, service, 0, 0, 0)) {
        client->last_error = DMLERR_NO_CONV_ESTABLISHED;
        return 0;
    }
    pthread_mutex_lock(&lock);
    int c;
    for (c = 0; c < MAX && convs[c].used; c++)
        ;
    if (c == MAX) {
        pthread_mutex_unlock(&lock);
        client->last_error = DMLERR_NO_CONV_ESTABLISHED;
        return 0;
    }
    convs[c] = (conv_t){ id, server, topic, service, 1 };
    pthread_mutex_unlock(&lock);
    s->cb(XTYP_CONNECT_CONFIRM, 0, (HANDLE_T)(c + 1), topic, service, 0, 0, 0);
    return (HANDLE_T)(c + 1);
}

static conv_t *conv(HANDLE_T h)
{
    return h >= 1 && h <= MAX && convs[h - 1].used ? &convs[h - 1] : NULL;
}

int DdeDisconnect(HANDLE_T h)
{
    conv_t *c = conv(h);
    if (!c)
        return 0;
    inst_t *s = inst(c->server);
    c->used = 0;
    if (s)
        s->cb(XTYP_DISCONNECT, 0, h, 0, 0, 0, 0, 0);
    return 1;
}

/* only pokes are served: the data goes to the server's callback, which answers DDE_FACK when it took it */
HANDLE_T DdeClientTransaction(unsigned char *bytes, uint32_t size, HANDLE_T h, HANDLE_T item, uint32_t fmt, uint32_t type, uint32_t timeout, uint32_t *result)
{
    (void)timeout;
    conv_t *c = conv(h);
    inst_t *client = c ? inst(c->client) : NULL, *server = c ? inst(c->server) : NULL;
    if (!c || !client || !server)
        return 0;
    if (type != XTYP_POKE || !bytes) {
        client->last_error = DMLERR_INVALIDPARAMETER;
        return 0;
    }
    data_t d = { bytes, size };
    HANDLE_T answer = server->cb(XTYP_POKE, fmt, h, c->topic, item, (HANDLE_T)&d, 0, 0);
    if (result)
        *result = (uint32_t)answer;
    if (answer != DDE_FACK) {
        client->last_error = DMLERR_NOTPROCESSED;
        return 0;
    }
    return 1;
}

uint32_t DdeGetData(HANDLE_T h, unsigned char *out, uint32_t max, uint32_t offset)
{
    data_t *d = (data_t *)h;
    if (!d || offset > d->size)
        return 0;
    uint32_t n = d->size - offset;
    if (!out)
        return n;
    if (n > max)
        n = max;
    memcpy(out, d->bytes + offset, n);
    return n;
}

unsigned char *DdeAccessData(HANDLE_T h, uint32_t *size)
{
    data_t *d = (data_t *)h;
    if (size)
        *size = d ? d->size : 0;
    return d ? d->bytes : NULL;
}

int DdeUnaccessData(HANDLE_T h) { return h != 0; }

int DdeUninitialize(uint32_t id)
{
    if (!inst(id))
        return 0;
    for (int c = 0; c < MAX; c++)
        if (convs[c].used && (convs[c].client == id || convs[c].server == id))
            DdeDisconnect((HANDLE_T)(c + 1));
    DdeNameService(id, 0, 0, DNS_UNREGISTER);
    insts[id - 1].used = 0;
    return 1;
}

uint32_t RegisterClipboardFormatA(const char *name)
{
    uint32_t id = 0;
    pthread_mutex_lock(&lock);
    for (int i = 0; i < nformats && !id; i++)
        if (!strcasecmp(formats[i], name))
            id = (uint32_t)(0xC000 + i);
    if (!id && nformats < MAX) {
        formats[nformats] = strdup(name);
        id = (uint32_t)(0xC000 + nformats++);
    }
    pthread_mutex_unlock(&lock);
    return id;
}

uint32_t RegisterClipboardFormatW(const uint16_t *name)
{
    char *s = utf16_to_utf8(name);
    uint32_t id = RegisterClipboardFormatA(s);
    free(s);
    return id;
}
