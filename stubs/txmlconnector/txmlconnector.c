/* Stand-in for the Transaq Connector library (txmlconnector) and its server: XML commands answered from in-memory securities, orders, trades and positions; data pushed through the registered callback. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <locale.h>
#include <pthread.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>

#define MAX 4096

typedef int (*data_cb)(char *data);

typedef struct { char *s; size_t len, cap; } sb_t;
typedef struct { char login[64], password[64], client[64], union_[64]; int market; double money; } user_t;
typedef struct { int id; char name[64]; } market_t;
typedef struct { int id, seconds; char name[64]; } kind_t;
typedef struct {
    int secid, market, decimals, lotsize, quotations, alltrades;
    long ticks_from; /* tick subscription: trades after this number are sent; -1 none */
    char board[32], seccode[32], shortname[64], sectype[16];
    double minstep, point_cost, bid, offer, last;
} sec_t;
typedef struct { int sec; time_t t; double o, h, l, c; long v; } candle_t;
typedef struct {
    long trid, orderno, qty, balance;
    int sec, user, bymarket;
    char buysell, status[16], brokerref[64];
    double price;
    time_t time, withdraw;
} order_t;
typedef struct {
    long trid, activeorderno, qty;
    int sec, user, has_sl, has_tp, sl_bymarket, tp_bymarket;
    char buysell, status[16];
    double sl_act, sl_price, tp_act, tp_corr, tp_spread;
    time_t time, withdraw;
} stop_t;
typedef struct { long tradeno, orderno, qty; int sec, user; char buysell, brokerref[64]; double price; time_t time; } trade_t;
typedef struct item { char *data; struct item *next; } item_t;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static data_cb callback;
static item_t *queue_head, *queue_tail;
static int worker_running, initialized, loaded, session = -1;
static user_t users[64];
static market_t markets[16];
static kind_t kinds[16];
static sec_t secs[256];
static candle_t candles[MAX];
static order_t orders[MAX];
static stop_t stops[MAX];
static trade_t trades[MAX];
static int nusers, nmarkets, nkinds, nsecs, ncandles, norders, nstops, ntrades;
static long next_trid = 100001, next_orderno = 7000001, next_tradeno = 9000001;

static locale_t c_locale(void)
{
    static locale_t c;
    if (!c)
        c = newlocale(LC_ALL_MASK, "C", (locale_t)0);
    return c;
}

static void sb_add(sb_t *b, const char *fmt, ...)
{
    for (;;) {
        va_list ap;
        size_t room = b->cap - b->len;
        va_start(ap, fmt);
        int n = vsnprintf(b->s ? b->s + b->len : NULL, room, fmt, ap);
        va_end(ap);
        if ((size_t)n < room) {
            b->len += (size_t)n;
            return;
        }
        b->cap = (b->cap + (size_t)n + 1) * 2;
        b->s = realloc(b->s, b->cap);
    }
}

/* text for XML: & < > " escaped */
static const char *esc(const char *s, char *out, size_t n)
{
    size_t j = 0;
    for (; *s && j + 7 < n; s++) {
        const char *r = *s == '&' ? "&amp;" : *s == '<' ? "&lt;" : *s == '>' ? "&gt;" : *s == '"' ? "&quot;" : NULL;
        if (r) {
            strcpy(out + j, r);
            j += strlen(r);
        } else
            out[j++] = *s;
    }
    out[j] = 0;
    return out;
}

static void unescape(char *s)
{
    static const char *from[] = { "&amp;", "&lt;", "&gt;", "&quot;", "&apos;" };
    static const char to[] = { '&', '<', '>', '"', '\'' };
    char *w = s;
    while (*s) {
        size_t k;
        for (k = 0; k < 5 && strncmp(s, from[k], strlen(from[k])) != 0; k++)
            ;
        if (k < 5) {
            *w++ = to[k];
            s += strlen(from[k]);
        } else
            *w++ = *s++;
    }
    *w = 0;
}

static void copy_value(char *out, size_t n, const char *from, size_t len)
{
    if (len > n - 1)
        len = n - 1;
    memcpy(out, from, len);
    out[len] = 0;
    unescape(out);
}

/* the value of attribute name in the first tag of the command (quoted or not) */
static int attr(const char *xml, const char *name, char *out, size_t n)
{
    const char *end = strchr(xml, '>');
    size_t len = strlen(name);
    for (const char *p = strchr(xml, ' '); p && (!end || p < end); p = strchr(p + 1, ' ')) {
        const char *a = p + 1;
        if (strncmp(a, name, len) == 0 && a[len] == '=') {
            const char *v = a + len + 1, *stop;
            if (*v == '"' || *v == '\'') {
                stop = strchr(v + 1, *v);
                v++;
            } else
                stop = v + strcspn(v, " />");
            if (!stop)
                return 0;
            copy_value(out, n, v, (size_t)(stop - v));
            return 1;
        }
    }
    return 0;
}

/* finds <tag>...</tag> (or <tag/>) inside [b, e); gives the inner range */
static int block(const char *b, const char *e, const char *tag, const char **ib, const char **ie)
{
    char open[64], empty[64], close[64];
    snprintf(open, sizeof open, "<%s>", tag);
    snprintf(empty, sizeof empty, "<%s/>", tag);
    snprintf(close, sizeof close, "</%s>", tag);
    const char *o = memmem(b, (size_t)(e - b), open, strlen(open));
    const char *x = memmem(b, (size_t)(e - b), empty, strlen(empty));
    if (x && (!o || x < o)) {
        *ib = *ie = x + strlen(empty);
        return 1;
    }
    if (!o)
        return 0;
    const char *c = memmem(o, (size_t)(e - o), close, strlen(close));
    if (!c)
        return 0;
    *ib = o + strlen(open);
    *ie = c;
    return 1;
}

static int text(const char *b, const char *e, const char *tag, char *out, size_t n)
{
    const char *ib, *ie;
    if (!block(b, e, tag, &ib, &ie))
        return 0;
    copy_value(out, n, ib, (size_t)(ie - ib));
    return 1;
}

static int number(const char *s, double *v)
{
    char *end;
    if (!*s || strchr(s, ','))
        return 0;
    *v = strtod(s, &end);
    return *end == 0;
}

static void result(sb_t *r, int ok, const char *msg)
{
    char m[512];
    if (ok)
        sb_add(r, "<result success=\"true\"/>");
    else
        sb_add(r, "<result success=\"false\"><message>%s</message></result>", esc(msg, m, sizeof m));
}

static const char *when(time_t t, char *out)
{
    struct tm tm;
    gmtime_r(&t, &tm);
    strftime(out, 20, "%d.%m.%Y %H:%M:%S", &tm);
    return out;
}

static time_t now(void)
{
    struct tm tm;
    time_t t = time(NULL);
    localtime_r(&t, &tm);
    return timegm(&tm);
}

/* delivers pushed data on a library thread; the thread ends when the queue is empty, so none is left for the runtime to wait on */
static void *deliver(void *arg)
{
    (void)arg;
    for (;;) {
        pthread_mutex_lock(&lock);
        item_t *i = queue_head;
        if (!i) {
            worker_running = 0;
            pthread_mutex_unlock(&lock);
            return NULL;
        }
        queue_head = i->next;
        if (!queue_head)
            queue_tail = NULL;
        data_cb cb = callback;
        pthread_mutex_unlock(&lock);
        if (cb)
            cb(i->data); /* the receiver frees the data with FreeMemory */
        else
            free(i->data);
        free(i);
    }
}

/* queues one pushed message (takes the builder's text); caller holds the lock */
static void push(sb_t *b)
{
    item_t *i = calloc(1, sizeof(item_t));
    i->data = b->s;
    b->s = NULL;
    b->len = b->cap = 0;
    if (queue_tail)
        queue_tail->next = i;
    else
        queue_head = i;
    queue_tail = i;
    if (!worker_running) {
        pthread_t t;
        worker_running = 1;
        pthread_create(&t, NULL, deliver, NULL);
        pthread_detach(t);
    }
}

static int load(void)
{
    Dl_info info;
    char path[1024];
    if (!dladdr((void *)load, &info))
        return 0;
    snprintf(path, sizeof path, "%s", info.dli_fname);
    char *slash = strrchr(path, '/');
    snprintf(slash ? slash + 1 : path, sizeof path - (size_t)(slash ? slash + 1 - path : 0), "txmlconnector-data.txt");
    FILE *f = fopen(path, "r");
    if (!f)
        return 0;
    char line[512];
    while (fgets(line, sizeof line, f)) {
        line[strcspn(line, "\r\n")] = 0;
        char *fld[16];
        int n = 0;
        for (char *p = line, *s; n < 16 && (s = strsep(&p, ";")); )
            fld[n++] = s;
        if (!strcmp(fld[0], "user") && n == 7 && nusers < 64) {
            user_t *u = &users[nusers++];
            snprintf(u->login, 64, "%s", fld[1]);
            snprintf(u->password, 64, "%s", fld[2]);
            snprintf(u->client, 64, "%s", fld[3]);
            snprintf(u->union_, 64, "%s", fld[4]);
            u->market = atoi(fld[5]);
            u->money = strtod(fld[6], NULL);
        } else if (!strcmp(fld[0], "market") && n == 3 && nmarkets < 16) {
            markets[nmarkets].id = atoi(fld[1]);
            snprintf(markets[nmarkets++].name, 64, "%s", fld[2]);
        } else if (!strcmp(fld[0], "kind") && n == 4 && nkinds < 16) {
            kinds[nkinds].id = atoi(fld[1]);
            kinds[nkinds].seconds = atoi(fld[2]);
            snprintf(kinds[nkinds++].name, 64, "%s", fld[3]);
        } else if (!strcmp(fld[0], "security") && n == 13 && nsecs < 256) {
            sec_t *s = &secs[nsecs++];
            s->secid = atoi(fld[1]);
            snprintf(s->board, 32, "%s", fld[2]);
            snprintf(s->seccode, 32, "%s", fld[3]);
            s->market = atoi(fld[4]);
            snprintf(s->shortname, 64, "%s", fld[5]);
            s->decimals = atoi(fld[6]);
            s->minstep = strtod(fld[7], NULL);
            s->lotsize = atoi(fld[8]);
            s->point_cost = strtod(fld[9], NULL);
            snprintf(s->sectype, 16, "%s", fld[10]);
            s->bid = strtod(fld[11], NULL);
            s->offer = strtod(fld[12], NULL);
            s->last = (s->bid + s->offer) / 2;
            s->ticks_from = -1;
        } else if (!strcmp(fld[0], "candle") && n == 8 && ncandles < MAX) {
            struct tm tm = { 0 };
            candle_t *c = &candles[ncandles];
            for (c->sec = 0; c->sec < nsecs && strcmp(secs[c->sec].seccode, fld[1]); c->sec++)
                ;
            if (c->sec == nsecs || !strptime(fld[2], "%d.%m.%Y %H:%M:%S", &tm))
                continue;
            c->t = timegm(&tm);
            c->o = strtod(fld[3], NULL);
            c->h = strtod(fld[4], NULL);
            c->l = strtod(fld[5], NULL);
            c->c = strtod(fld[6], NULL);
            c->v = atol(fld[7]);
            ncandles++;
        }
    }
    fclose(f);
    return 1;
}

static int find_sec(const char *b, const char *e)
{
    char board[32] = "", seccode[32] = "", secid[16] = "";
    text(b, e, "board", board, sizeof board);
    text(b, e, "seccode", seccode, sizeof seccode);
    text(b, e, "secid", secid, sizeof secid);
    for (int i = 0; i < nsecs; i++)
        if ((secid[0] && secs[i].secid == atoi(secid)) || (!strcmp(secs[i].seccode, seccode) && (!board[0] || !strcmp(secs[i].board, board))))
            return i;
    return -1;
}

static const char *price(const sec_t *s, double v, char *out)
{
    snprintf(out, 32, "%.*f", s->decimals, v);
    return out;
}

static void out_securities(sb_t *b)
{
    char n[128];
    sb_add(b, "<securities>");
    for (int i = 0; i < nsecs; i++) {
        sec_t *s = &secs[i];
        sb_add(b, "<security secid=\"%d\" active=\"true\"><seccode>%s</seccode><board>%s</board><market>%d</market><shortname>%s</shortname>"
                  "<decimals>%d</decimals><minstep>%g</minstep><lotsize>%d</lotsize><point_cost>%g</point_cost><sectype>%s</sectype></security>",
            s->secid, s->seccode, s->board, s->market, esc(s->shortname, n, sizeof n), s->decimals, s->minstep, s->lotsize, s->point_cost, s->sectype);
    }
    sb_add(b, "</securities>");
}

static void out_quotation(sb_t *b, const sec_t *s)
{
    char p1[32], p2[32], p3[32], t[20];
    time_t n = now();
    strftime(t, sizeof t, "%H:%M:%S", gmtime(&n)); /* time of day only */
    sb_add(b, "<quotations><quotation secid=\"%d\"><board>%s</board><seccode>%s</seccode><point_cost>%g</point_cost><bid>%s</bid><offer>%s</offer>"
              "<last>%s</last><status>A</status><time>%s</time></quotation></quotations>",
        s->secid, s->board, s->seccode, s->point_cost, price(s, s->bid, p1), price(s, s->offer, p2), price(s, s->last, p3), t);
}

static void out_order(sb_t *b, const order_t *o)
{
    const sec_t *s = &secs[o->sec];
    const user_t *u = &users[o->user];
    char p[32], t1[20], t2[20], r[128];
    sb_add(b, "<orders><order transactionid=\"%ld\"><orderno>%ld</orderno><secid>%d</secid><board>%s</board><seccode>%s</seccode><client>%s</client>"
              "<union>%s</union><status>%s</status><buysell>%c</buysell><time>%s</time><accepttime>%s</accepttime><brokerref>%s</brokerref>"
              "<balance>%ld</balance><price>%s</price><quantity>%ld</quantity><hidden>0</hidden><withdrawtime>%s</withdrawtime><result></result></order></orders>",
        o->trid, o->orderno, s->secid, s->board, s->seccode, u->client, u->union_, o->status, o->buysell, when(o->time, t1), t1,
        esc(o->brokerref, r, sizeof r), o->balance, price(s, o->bymarket ? 0 : o->price, p), o->qty, o->withdraw ? when(o->withdraw, t2) : "0");
}

static void out_stop(sb_t *b, const stop_t *st)
{
    const sec_t *s = &secs[st->sec];
    char p1[32], p2[32], t1[20], t2[20];
    sb_add(b, "<orders><stoporder transactionid=\"%ld\">", st->trid);
    if (st->activeorderno)
        sb_add(b, "<activeorderno>%ld</activeorderno>", st->activeorderno);
    sb_add(b, "<secid>%d</secid><board>%s</board><seccode>%s</seccode><client>%s</client><buysell>%c</buysell><validbefore>till_canceled</validbefore>"
              "<accepttime>%s</accepttime><status>%s</status>",
        s->secid, s->board, s->seccode, users[st->user].client, st->buysell, when(st->time, t1), st->status);
    if (st->withdraw)
        sb_add(b, "<withdrawtime>%s</withdrawtime>", when(st->withdraw, t2));
    if (st->has_sl) {
        sb_add(b, "<stoploss usecredit=\"no\"><activationprice>%s</activationprice><quantity>%ld</quantity>", price(s, st->sl_act, p1), st->qty);
        if (st->sl_bymarket)
            sb_add(b, "<bymarket/></stoploss>");
        else
            sb_add(b, "<orderprice>%s</orderprice></stoploss>", price(s, st->sl_price, p2));
    }
    if (st->has_tp)
        sb_add(b, "<takeprofit><activationprice>%s</activationprice><quantity>%ld</quantity><correction>%g</correction><guardspread>%g</guardspread>%s</takeprofit>",
            price(s, st->tp_act, p1), st->qty, st->tp_corr, st->tp_spread, st->tp_bymarket ? "<bymarket/>" : "");
    sb_add(b, "</stoporder></orders>");
}

/* lots bought, sold and on order for one user and security */
static void holdings(int user, int sec, long *bought, long *sold, long *ordbuy, long *ordsell)
{
    *bought = *sold = *ordbuy = *ordsell = 0;
    for (int i = 0; i < ntrades; i++)
        if (trades[i].user == user && trades[i].sec == sec)
            *(trades[i].buysell == 'B' ? bought : sold) += trades[i].qty;
    for (int i = 0; i < norders; i++)
        if (orders[i].user == user && orders[i].sec == sec && !strcmp(orders[i].status, "active"))
            *(orders[i].buysell == 'B' ? ordbuy : ordsell) += orders[i].balance;
}

static void out_positions(sb_t *b, int user)
{
    user_t *u = &users[user];
    double spent = 0, got = 0, onorder = 0;
    sb_add(b, "<positions>");
    for (int i = 0; i < nsecs; i++) {
        sec_t *s = &secs[i];
        long bought, sold, ordbuy, ordsell;
        holdings(user, i, &bought, &sold, &ordbuy, &ordsell);
        for (int k = 0; k < ntrades; k++)
            if (trades[k].user == user && trades[k].sec == i)
                *(trades[k].buysell == 'B' ? &spent : &got) += trades[k].price * trades[k].qty * s->lotsize;
        for (int k = 0; k < norders; k++)
            if (orders[k].user == user && orders[k].sec == i && orders[k].buysell == 'B' && !strcmp(orders[k].status, "active"))
                onorder += (orders[k].bymarket ? s->offer : orders[k].price) * orders[k].balance * s->lotsize;
        if (bought || sold || ordbuy || ordsell)
            sb_add(b, "<sec_position><secid>%d</secid><market>%d</market><seccode>%s</seccode><register>T0</register><client>%s</client><union>%s</union>"
                      "<saldoin>0</saldoin><saldomin>0</saldomin><bought>%ld</bought><sold>%ld</sold><saldo>%ld</saldo><ordbuy>%ld</ordbuy><ordsell>%ld</ordsell></sec_position>",
                s->secid, s->market, s->seccode, u->client, u->union_, bought * s->lotsize, sold * s->lotsize, (bought - sold) * s->lotsize,
                ordbuy * s->lotsize, ordsell * s->lotsize);
    }
    sb_add(b, "<money_position><client>%s</client><union>%s</union><markets><market>%d</market></markets><register>T0</register><asset>FOND</asset>"
              "<shortname>Рубли РФ</shortname><saldoin>%.2f</saldoin><bought>%.2f</bought><sold>%.2f</sold><saldo>%.2f</saldo><ordbuy>%.2f</ordbuy>"
              "<ordbuycond>0</ordbuycond><comission>0</comission></money_position></positions>",
        u->client, u->union_, u->market, u->money, spent, got, u->money - spent + got, onorder);
}

static void out_trade(sb_t *b, const trade_t *t, const char *root, const char *item)
{
    const sec_t *s = &secs[t->sec];
    char p[32], w[20], r[128];
    if (!strcmp(root, "trades")) {
        long bought, sold, ob, os;
        holdings(t->user, t->sec, &bought, &sold, &ob, &os);
        sb_add(b, "<trades><trade><secid>%d</secid><tradeno>%ld</tradeno><orderno>%ld</orderno><board>%s</board><seccode>%s</seccode><client>%s</client>"
                  "<buysell>%c</buysell><time>%s</time><brokerref>%s</brokerref><value>%.2f</value><comission>0</comission><price>%s</price>"
                  "<quantity>%ld</quantity><currentpos>%ld</currentpos></trade></trades>",
            s->secid, t->tradeno, t->orderno, s->board, s->seccode, users[t->user].client, t->buysell, when(t->time, w), esc(t->brokerref, r, sizeof r),
            t->price * t->qty * s->lotsize, price(s, t->price, p), t->qty, bought - sold);
    } else if (!strcmp(item, "trade"))
        sb_add(b, "<alltrades><trade secid=\"%d\"><seccode>%s</seccode><tradeno>%ld</tradeno><time>%s</time><board>%s</board><price>%s</price>"
                  "<quantity>%ld</quantity><buysell>%c</buysell><openinterest>0</openinterest><period>N</period></trade></alltrades>",
            s->secid, s->seccode, t->tradeno, when(t->time, w), s->board, price(s, t->price, p), t->qty, t->buysell);
    else
        sb_add(b, "<ticks><tick><secid>%d</secid><tradeno>%ld</tradeno><tradetime>%s</tradetime><price>%s</price><quantity>%ld</quantity><period>N</period>"
                  "<buysell>%c</buysell><openinterest>0</openinterest><board>%s</board><seccode>%s</seccode></tick></ticks>",
            s->secid, t->tradeno, when(t->time, w), price(s, t->price, p), t->qty, t->buysell, s->board, s->seccode);
}

static void send_out(void (*out)(sb_t *, int), int arg)
{
    sb_t b = { 0 };
    out(&b, arg);
    push(&b);
}

static void fill(order_t *o)
{
    sec_t *s = &secs[o->sec];
    sb_t b = { 0 };
    if (ntrades == MAX)
        return;
    trade_t *t = &trades[ntrades++];
    t->tradeno = next_tradeno++;
    t->orderno = o->orderno;
    t->qty = o->balance;
    t->sec = o->sec;
    t->user = o->user;
    t->buysell = o->buysell;
    t->price = o->buysell == 'B' ? s->offer : s->bid;
    t->time = now();
    snprintf(t->brokerref, sizeof t->brokerref, "%s", o->brokerref);
    o->balance = 0;
    snprintf(o->status, sizeof o->status, "matched");
    s->last = t->price;
    out_order(&b, o);
    push(&b);
    out_trade(&b, t, "trades", "trade");
    push(&b);
    send_out(out_positions, o->user);
    if (s->quotations) {
        out_quotation(&b, s);
        push(&b);
    }
    if (s->alltrades) {
        out_trade(&b, t, "alltrades", "trade");
        push(&b);
    }
    if (s->ticks_from >= 0) {
        out_trade(&b, t, "ticks", "tick");
        push(&b);
    }
}

static long add_order(int sec, int user, char buysell, int bymarket, double p, long qty, const char *brokerref)
{
    order_t *o = &orders[norders++];
    memset(o, 0, sizeof *o);
    o->trid = next_trid++;
    o->orderno = next_orderno++;
    o->sec = sec;
    o->user = user;
    o->buysell = buysell;
    o->bymarket = bymarket;
    o->price = p;
    o->qty = o->balance = qty;
    o->time = now();
    snprintf(o->status, sizeof o->status, "active");
    snprintf(o->brokerref, sizeof o->brokerref, "%s", brokerref);
    sb_t b = { 0 };
    out_order(&b, o);
    push(&b);
    return o->orderno;
}

/* fills marketable orders and triggers stop orders until nothing changes (each fill moves the last price) */
static void work(void)
{
    int changed;
    do {
        changed = 0;
        for (int i = 0; i < norders; i++) {
            order_t *o = &orders[i];
            sec_t *s = &secs[o->sec];
            if (!strcmp(o->status, "active") && (o->bymarket || (o->buysell == 'B' ? o->price >= s->offer : o->price <= s->bid))) {
                fill(o);
                changed = 1;
            }
        }
        for (int i = 0; i < nstops && norders < MAX; i++) {
            stop_t *st = &stops[i];
            double last = secs[st->sec].last;
            int buy = st->buysell == 'B';
            if (strcmp(st->status, "watching"))
                continue;
            if (st->has_sl && (buy ? last >= st->sl_act : last <= st->sl_act)) {
                snprintf(st->status, sizeof st->status, "sl_executed");
                st->activeorderno = add_order(st->sec, st->user, st->buysell, st->sl_bymarket, st->sl_price, st->qty, "");
            } else if (st->has_tp && (buy ? last <= st->tp_act : last >= st->tp_act)) {
                snprintf(st->status, sizeof st->status, "tp_executed");
                st->activeorderno = add_order(st->sec, st->user, st->buysell, st->tp_bymarket, st->tp_act, st->qty, "");
            } else
                continue;
            sb_t b = { 0 };
            out_stop(&b, st);
            push(&b);
            changed = 1;
        }
    } while (changed);
}

static void out_status(sb_t *b, int connected)
{
    sb_add(b, connected ? "<server_status id=\"1\" connected=\"true\" server_tz=\"Russian Standard Time\"/>" : "<server_status connected=\"false\"/>");
}

static void on_connect(const char *c, sb_t *r)
{
    char login[64] = "", pass[64] = "", host[256] = "", port[16] = "", me[256] = "", msg[512];
    sb_t b = { 0 };
    text(c, c + strlen(c), "login", login, sizeof login);
    text(c, c + strlen(c), "password", pass, sizeof pass);
    text(c, c + strlen(c), "host", host, sizeof host);
    text(c, c + strlen(c), "port", port, sizeof port);
    gethostname(me, sizeof me);
    if (session >= 0) {
        result(r, 0, "Соединение уже установлено");
        return;
    }
    result(r, 1, NULL);
    int u;
    for (u = 0; u < nusers && strcmp(users[u].login, login); u++)
        ;
    /* the stand-in server lives on this machine only */
    if (strcmp(host, "localhost") && strncmp(host, "127.", 4) && strcmp(host, "::1") && strcmp(host, me))
        snprintf(msg, sizeof msg, "Сервер %s:%s недоступен", host, port);
    else if (atoi(port) <= 0)
        snprintf(msg, sizeof msg, "Неверный порт %s", port);
    else if (u == nusers || strcmp(users[u].password, pass))
        snprintf(msg, sizeof msg, "Неверный идентификатор или пароль");
    else
        msg[0] = 0;
    if (msg[0]) {
        char e[600];
        sb_add(&b, "<server_status connected=\"error\">%s</server_status>", esc(msg, e, sizeof e));
        push(&b);
        return;
    }
    session = u;
    out_status(&b, 1);
    push(&b);
    sb_add(&b, "<markets>");
    for (int i = 0; i < nmarkets; i++)
        sb_add(&b, "<market id=\"%d\">%s</market>", markets[i].id, markets[i].name);
    sb_add(&b, "</markets>");
    push(&b);
    sb_add(&b, "<candlekinds>");
    for (int i = 0; i < nkinds; i++)
        sb_add(&b, "<kind><id>%d</id><period>%d</period><name>%s</name></kind>", kinds[i].id, kinds[i].seconds, kinds[i].name);
    sb_add(&b, "</candlekinds>");
    push(&b);
    out_securities(&b);
    push(&b);
    sb_add(&b, "<client id=\"%s\" remove=\"false\"><type>spot</type><currency>RUB</currency><market>%d</market><union>%s</union></client>",
        users[u].client, users[u].market, users[u].union_);
    push(&b);
    send_out(out_positions, u);
    for (int i = 0; i < norders; i++)
        if (orders[i].user == u) {
            out_order(&b, &orders[i]);
            push(&b);
        }
    for (int i = 0; i < nstops; i++)
        if (stops[i].user == u) {
            out_stop(&b, &stops[i]);
            push(&b);
        }
    for (int i = 0; i < ntrades; i++)
        if (trades[i].user == u) {
            out_trade(&b, &trades[i], "trades", "trade");
            push(&b);
        }
}

static int subscribe_one(int kind, int s, int on)
{
    if (s < 0)
        return 0;
    if (kind == 0) {
        secs[s].quotations = on;
        if (on) {
            sb_t b = { 0 };
            out_quotation(&b, &secs[s]);
            push(&b);
        }
    } else
        secs[s].alltrades = on;
    return 1;
}

/* quotations and alltrades, each given as <security> blocks or bare <secid> */
static void on_subscribe(const char *c, sb_t *r, int on)
{
    const char *end = c + strlen(c), *sb, *se, *ib, *ie, *p;
    static const char *kind[] = { "quotations", "alltrades" };
    for (int k = 0; k < 2; k++) {
        int any = 0;
        if (!block(c, end, kind[k], &sb, &se))
            continue;
        for (p = sb; block(p, se, "security", &ib, &ie); p = ie, any = 1)
            if (!subscribe_one(k, find_sec(ib, ie), on))
                return result(r, 0, "Инструмент не найден");
        for (p = sb; !any && block(p, se, "secid", &ib, &ie); p = ie)
            if (!subscribe_one(k, find_sec(ib - 7, ie + 8), on))
                return result(r, 0, "Инструмент не найден");
    }
    result(r, 1, NULL);
}

static void on_ticks(const char *c, sb_t *r)
{
    const char *end = c + strlen(c), *ib, *ie;
    for (int i = 0; i < nsecs; i++)
        secs[i].ticks_from = -1;
    for (const char *p = c; block(p, end, "security", &ib, &ie); p = ie) {
        char no[32] = "0";
        int s = find_sec(ib, ie);
        if (s < 0) {
            result(r, 0, "Инструмент не найден");
            return;
        }
        text(ib, ie, "tradeno", no, sizeof no);
        secs[s].ticks_from = atol(no);
        for (int k = 0; k < ntrades; k++)
            if (trades[k].sec == s && secs[s].ticks_from > 0 && trades[k].tradeno > secs[s].ticks_from) {
                sb_t b = { 0 };
                out_trade(&b, &trades[k], "ticks", "tick");
                push(&b);
            }
    }
    result(r, 1, NULL);
}

static void on_history(const char *c, sb_t *r)
{
    const char *end = c + strlen(c), *ib = c, *ie = end;
    char v[32] = "";
    block(c, end, "security", &ib, &ie);
    int s = find_sec(ib, ie);
    int period = text(c, end, "period", v, sizeof v) ? atoi(v) : (attr(c, "period", v, sizeof v) ? atoi(v) : 0);
    int count = text(c, end, "count", v, sizeof v) ? atoi(v) : (attr(c, "count", v, sizeof v) ? atoi(v) : 0);
    int k;
    for (k = 0; k < nkinds && kinds[k].id != period; k++)
        ;
    if (s < 0 || k == nkinds || count <= 0) {
        result(r, 0, s < 0 ? "Инструмент не найден" : "Неверный период или количество свечей");
        return;
    }
    long step = kinds[k].seconds;
    static candle_t out[MAX]; /* under the lock */
    int n = 0;
    for (int i = 0; i < ncandles; i++) {
        candle_t *c1 = &candles[i];
        if (c1->sec != s)
            continue;
        time_t start = step == 604800 ? c1->t - c1->t % 86400 - ((c1->t / 86400 + 3) % 7) * 86400 : c1->t - c1->t % step;
        if (n > 0 && out[n - 1].t == start) {
            candle_t *o = &out[n - 1];
            o->h = c1->h > o->h ? c1->h : o->h;
            o->l = c1->l < o->l ? c1->l : o->l;
            o->c = c1->c;
            o->v += c1->v;
        } else {
            out[n] = *c1;
            out[n++].t = start;
        }
    }
    sb_t b = { 0 };
    char t[20], p1[32], p2[32], p3[32], p4[32];
    sec_t *sec = &secs[s];
    sb_add(&b, "<candles secid=\"%d\" board=\"%s\" seccode=\"%s\" period=\"%d\" status=\"%d\">", sec->secid, sec->board, sec->seccode, period,
        n == 0 ? 3 : n >= count ? 1 : 0);
    for (int i = n > count ? n - count : 0; i < n; i++)
        sb_add(&b, "<candle date=\"%s\" open=\"%s\" high=\"%s\" low=\"%s\" close=\"%s\" volume=\"%ld\" oi=\"0\"/>", when(out[i].t, t),
            price(sec, out[i].o, p1), price(sec, out[i].h, p2), price(sec, out[i].l, p3), price(sec, out[i].c, p4), out[i].v);
    sb_add(&b, "</candles>");
    push(&b);
    result(r, 1, NULL);
}

/* the client or union of the command must be the connected user's */
static int own_client(const char *b, const char *e)
{
    char client[64] = "", uni[64] = "";
    text(b, e, "client", client, sizeof client);
    text(b, e, "union", uni, sizeof uni);
    return (client[0] && !strcmp(client, users[session].client)) || (uni[0] && !strcmp(uni, users[session].union_));
}

static int on_price(const sec_t *s, const char *v, double *p)
{
    double steps;
    if (!number(v, p) || *p <= 0)
        return 0;
    steps = *p / s->minstep;
    return steps - (double)(long)(steps + 0.5) < 1e-6 && (double)(long)(steps + 0.5) - steps < 1e-6;
}

static void on_neworder(const char *c, sb_t *r)
{
    const char *end = c + strlen(c);
    char v[64] = "", ref[64] = "";
    double p = 0, q;
    int s = find_sec(c, end), bymarket = strstr(c, "<bymarket/>") != NULL;
    if (s < 0)
        return result(r, 0, "Инструмент не найден");
    if (!own_client(c, end))
        return result(r, 0, "Клиент не найден");
    if (!text(c, end, "buysell", v, sizeof v) || (strcmp(v, "B") && strcmp(v, "S")))
        return result(r, 0, "Неверное направление заявки");
    char buysell = v[0];
    if (!text(c, end, "quantity", v, sizeof v) || !number(v, &q) || q <= 0 || q != (long)q)
        return result(r, 0, "Неверное количество");
    if (!bymarket && (!text(c, end, "price", v, sizeof v) || !on_price(&secs[s], v, &p)))
        return result(r, 0, "Неверная цена (должна быть кратна шагу цены)");
    if (norders == MAX)
        return result(r, 0, "Превышено число заявок");
    text(c, end, "brokerref", ref, sizeof ref);
    add_order(s, session, buysell, bymarket, p, (long)q, ref);
    long trid = orders[norders - 1].trid;
    work();
    send_out(out_positions, session);
    sb_add(r, "<result success=\"true\" transactionid=\"%ld\"/>", trid);
}

static void on_newstop(const char *c, sb_t *r)
{
    const char *end = c + strlen(c), *ib, *ie;
    char v[64];
    double q = 0;
    stop_t st = { 0 };
    st.sec = find_sec(c, end);
    if (st.sec < 0)
        return result(r, 0, "Инструмент не найден");
    if (!own_client(c, end))
        return result(r, 0, "Клиент не найден");
    if (!text(c, end, "buysell", v, sizeof v) || (strcmp(v, "B") && strcmp(v, "S")))
        return result(r, 0, "Неверное направление заявки");
    st.buysell = v[0];
    if (block(c, end, "stoploss", &ib, &ie)) {
        st.has_sl = 1;
        st.sl_bymarket = memmem(ib, (size_t)(ie - ib), "<bymarket/>", 11) != NULL;
        if (!text(ib, ie, "activationprice", v, sizeof v) || !on_price(&secs[st.sec], v, &st.sl_act) ||
            (!st.sl_bymarket && (!text(ib, ie, "orderprice", v, sizeof v) || !on_price(&secs[st.sec], v, &st.sl_price))) ||
            !text(ib, ie, "quantity", v, sizeof v) || !number(v, &q))
            return result(r, 0, "Неверные параметры стоп-лосса");
    }
    if (block(c, end, "takeprofit", &ib, &ie)) {
        st.has_tp = 1;
        st.tp_bymarket = memmem(ib, (size_t)(ie - ib), "<bymarket/>", 11) != NULL;
        if (!text(ib, ie, "activationprice", v, sizeof v) || !on_price(&secs[st.sec], v, &st.tp_act) ||
            !text(ib, ie, "quantity", v, sizeof v) || !number(v, &q) ||
            (text(ib, ie, "correction", v, sizeof v) && v[0] && !number(v, &st.tp_corr)) ||
            (text(ib, ie, "spread", v, sizeof v) && v[0] && !number(v, &st.tp_spread)))
            return result(r, 0, "Неверные параметры тейк-профита");
    }
    if (!st.has_sl && !st.has_tp)
        return result(r, 0, "Не указан ни стоп-лосс, ни тейк-профит");
    if (q <= 0 || q != (long)q)
        return result(r, 0, "Неверное количество");
    if (nstops == MAX)
        return result(r, 0, "Превышено число заявок");
    st.qty = (long)q;
    st.user = session;
    st.trid = next_trid++;
    st.time = now();
    snprintf(st.status, sizeof st.status, "watching");
    stops[nstops++] = st;
    sb_t b = { 0 };
    out_stop(&b, &st);
    push(&b);
    work();
    sb_add(r, "<result success=\"true\" transactionid=\"%ld\"/>", st.trid);
}

static void on_cancel(const char *c, sb_t *r, int stop)
{
    char v[32] = "";
    text(c, c + strlen(c), "transactionid", v, sizeof v);
    long id = atol(v);
    sb_t b = { 0 };
    for (int i = 0; !stop && i < norders; i++)
        if (orders[i].trid == id && orders[i].user == session && !strcmp(orders[i].status, "active")) {
            snprintf(orders[i].status, sizeof orders[i].status, "cancelled");
            orders[i].withdraw = now();
            out_order(&b, &orders[i]);
            push(&b);
            send_out(out_positions, session);
            return result(r, 1, NULL);
        }
    for (int i = 0; stop && i < nstops; i++)
        if (stops[i].trid == id && stops[i].user == session && !strcmp(stops[i].status, "watching")) {
            snprintf(stops[i].status, sizeof stops[i].status, "cancelled");
            stops[i].withdraw = now();
            out_stop(&b, &stops[i]);
            push(&b);
            return result(r, 1, NULL);
        }
    result(r, 0, "Заявка не найдена или уже не активна");
}

static void on_portfolio(const char *c, sb_t *r)
{
    char u[64] = "", cl[64] = "";
    attr(c, "union", u, sizeof u);
    attr(c, "client", cl, sizeof cl);
    user_t *me = &users[session];
    if (strcmp(u, me->union_) && strcmp(cl, me->client))
        return result(r, 0, "Портфель не найден");
    double value = 0, spent = 0, got = 0;
    for (int i = 0; i < ntrades; i++)
        if (trades[i].user == session) {
            sec_t *s = &secs[trades[i].sec];
            double v = trades[i].qty * s->lotsize;
            *(trades[i].buysell == 'B' ? &spent : &got) += trades[i].price * v;
            value += (trades[i].buysell == 'B' ? v : -v) * s->last;
        }
    double equity = me->money - spent + got + value;
    sb_t b = { 0 };
    sb_add(&b, "<mc_portfolio union=\"%s\" client=\"%s\"><open_equity>%.2f</open_equity><equity>%.2f</equity><pl>%.2f</pl><free>%.2f</free></mc_portfolio>",
        me->union_, me->client, me->money, equity, equity - me->money, me->money - spent + got);
    push(&b);
    result(r, 1, NULL);
}

static char *answer(const char *c)
{
    char id[64] = "", v[64] = "", w[64] = "";
    sb_t r = { 0 };
    if (!initialized) {
        result(&r, 0, "Библиотека не инициализирована");
        return r.s;
    }
    if (strncmp(c, "<command", 8) || !attr(c, "id", id, sizeof id)) {
        result(&r, 0, "Неверный формат команды");
        return r.s;
    }
    if (!strcmp(id, "connect"))
        on_connect(c, &r);
    else if (!strcmp(id, "server_status")) {
        sb_t b = { 0 };
        out_status(&b, session >= 0);
        push(&b);
        result(&r, 1, NULL);
    } else if (session < 0)
        result(&r, 0, "Нет подключения к серверу");
    else if (!strcmp(id, "disconnect")) {
        sb_t b = { 0 };
        session = -1;
        for (int i = 0; i < nsecs; i++) {
            secs[i].quotations = secs[i].alltrades = 0;
            secs[i].ticks_from = -1;
        }
        out_status(&b, 0);
        push(&b);
        result(&r, 1, NULL);
    } else if (!strcmp(id, "get_servtime_difference"))
        sb_add(&r, "<result success=\"true\" diff=\"0\"/>");
    else if (!strcmp(id, "get_securities")) {
        sb_t b = { 0 };
        out_securities(&b);
        push(&b);
        result(&r, 1, NULL);
    } else if (!strcmp(id, "subscribe") || !strcmp(id, "unsubscribe"))
        on_subscribe(c, &r, id[0] == 's');
    else if (!strcmp(id, "subscribe_ticks"))
        on_ticks(c, &r);
    else if (!strcmp(id, "gethistorydata"))
        on_history(c, &r);
    else if (!strcmp(id, "neworder"))
        on_neworder(c, &r);
    else if (!strcmp(id, "newstoporder"))
        on_newstop(c, &r);
    else if (!strcmp(id, "cancelorder") || !strcmp(id, "cancelstoporder"))
        on_cancel(c, &r, id[6] == 's');
    else if (!strcmp(id, "get_forts_positions") || !strcmp(id, "get_client_limits")) {
        send_out(out_positions, session);
        result(&r, 1, NULL);
    } else if (!strcmp(id, "get_mc_portfolio"))
        on_portfolio(c, &r);
    else if (!strcmp(id, "change_pass")) {
        attr(c, "oldpass", v, sizeof v);
        attr(c, "newpass", w, sizeof w);
        if (strcmp(v, users[session].password))
            result(&r, 0, "Неверный текущий пароль");
        else if (!w[0])
            result(&r, 0, "Пустой новый пароль");
        else {
            snprintf(users[session].password, sizeof users[session].password, "%s", w);
            result(&r, 1, NULL);
        }
    } else
        result(&r, 0, "Неизвестная команда");
    return r.s;
}

char *Initialize(const char *log_path, int log_level)
{
    struct stat st;
    locale_t old = uselocale(c_locale());
    char *error = NULL;
    pthread_mutex_lock(&lock);
    if (!log_path || stat(log_path, &st) != 0 || !S_ISDIR(st.st_mode))
        error = strdup("<error>Каталог для логов не найден</error>");
    else if (log_level < 1 || log_level > 3)
        error = strdup("<error>Уровень логирования должен быть от 1 до 3</error>");
    else if (!loaded && !(loaded = load()))
        error = strdup("<error>Не найден файл данных txmlconnector-data.txt</error>");
    else
        initialized = 1;
    pthread_mutex_unlock(&lock);
    uselocale(old);
    return error;
}

char *UnInitialize(void)
{
    char *error = NULL;
    pthread_mutex_lock(&lock);
    if (session >= 0)
        error = strdup("<error>Соединение не разорвано</error>");
    else
        initialized = 0;
    pthread_mutex_unlock(&lock);
    return error;
}

int SetCallback(data_cb cb)
{
    pthread_mutex_lock(&lock);
    callback = cb;
    pthread_mutex_unlock(&lock);
    return 1;
}

char *SendCommand(const char *command)
{
    locale_t old = uselocale(c_locale());
    pthread_mutex_lock(&lock);
    char *reply = answer(command ? command : "");
    pthread_mutex_unlock(&lock);
    uselocale(old);
    return reply;
}

int FreeMemory(char *data)
{
    free(data);
    return 1;
}
