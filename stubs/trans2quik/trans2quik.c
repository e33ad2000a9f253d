/* Stand-in for the QUIK TRANS2QUIK DLL: connection to a QUIK terminal folder, transactions kept in memory and answered through the registered callbacks. */
/* Built with -DT2Q_OLD_API for the older (32-bit era) interface whose reply callback takes a double order number and no reply descriptor. */
#define _GNU_SOURCE
#include <locale.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

enum {
    T2Q_SUCCESS = 0, T2Q_FAILED = 1, T2Q_QUIK_TERMINAL_NOT_FOUND = 2, T2Q_ALREADY_CONNECTED_TO_QUIK = 4,
    T2Q_WRONG_SYNTAX = 5, T2Q_QUIK_NOT_CONNECTED = 6, T2Q_DLL_NOT_CONNECTED = 7, T2Q_QUIK_CONNECTED = 8,
    T2Q_QUIK_DISCONNECTED = 9, T2Q_DLL_CONNECTED = 10, T2Q_DLL_DISCONNECTED = 11
};

/* reply codes of the trading system: 3 executed, 4 not executed, 5 refused by the QUIK server checks */
enum { REPLY_EXECUTED = 3, REPLY_NOT_EXECUTED = 4, REPLY_REFUSED = 5 };

typedef void (*status_cb)(int32_t event, uint32_t ext_error, const char *info);
#ifdef T2Q_OLD_API
typedef void (*reply_cb)(int32_t result, int32_t ext_error, int32_t reply_code, int32_t trans_id, double order_num, const char *msg);
#else
typedef void (*reply_cb)(int32_t result, int32_t ext_error, int32_t reply_code, uint32_t trans_id, uint64_t order_num, const char *msg, void *descriptor);
#endif

/* one order or stop order; a reply descriptor points at one of these */
typedef struct {
    uint64_t number;
    int is_stop, active;
    char class_code[32], sec_code[32], account[64], client_code[64], brokerref[64], firm_id[32], exchange_code[32];
    double price;
    int64_t quantity, balance;
} order_t;

typedef struct event {
    int is_reply;
    int32_t code, reply_code;
    uint32_t trans_id;
    order_t order;
    char msg[256]; /* the status callback's info points here: 256 bytes are always readable */
    struct event *next;
} event_t;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static int worker_running;
static event_t *queue_head, *queue_tail;
static status_cb on_status;
static reply_cb on_reply;
static int connected;
static char terminal_path[1024];
static order_t *orders;
static size_t order_count, order_capacity;
static uint64_t next_order_number = 1000001, next_stop_number = 5000001;

static void put_message(char *buf, uint32_t size, const char *text)
{
    if (buf && size > 0) {
        strncpy(buf, text, size - 1);
        buf[size - 1] = 0;
    }
}

/* delivers the queued events on a library thread, as the real DLL does; the thread ends when the queue is empty
   (a thread left waiting would keep the Mono runtime, which attached it on the first callback, from shutting down) */
static void *deliver(void *arg)
{
    (void)arg;
    for (;;) {
        pthread_mutex_lock(&lock);
        event_t *e = queue_head;
        if (!e) {
            worker_running = 0;
            pthread_mutex_unlock(&lock);
            return NULL;
        }
        queue_head = e->next;
        if (!queue_head)
            queue_tail = NULL;
        status_cb scb = on_status;
        reply_cb rcb = on_reply;
        pthread_mutex_unlock(&lock);
        if (e->is_reply && rcb) {
#ifdef T2Q_OLD_API
            rcb(T2Q_SUCCESS, 0, e->reply_code, (int32_t)e->trans_id, (double)e->order.number, e->msg);
#else
            rcb(T2Q_SUCCESS, 0, e->reply_code, e->trans_id, e->order.number, e->msg, &e->order);
#endif
        } else if (!e->is_reply && scb) {
            scb(e->code, 0, e->msg);
        }
        free(e);
    }
}

/* caller holds the lock */
static void post(event_t *e)
{
    e->next = NULL;
    if (queue_tail)
        queue_tail->next = e;
    else
        queue_head = e;
    queue_tail = e;
    if (!worker_running) {
        pthread_t worker;
        worker_running = 1;
        pthread_create(&worker, NULL, deliver, NULL);
        pthread_detach(worker);
    }
}

static void post_status(int32_t code, const char *msg)
{
    event_t *e = calloc(1, sizeof(event_t));
    e->code = code;
    snprintf(e->msg, sizeof e->msg, "%s", msg);
    post(e);
}

int32_t TRANS2QUIK_CONNECT(const char *path, int32_t *ext_error, char *msg, uint32_t msg_size)
{
    struct stat st;
    int32_t result;
    pthread_mutex_lock(&lock);
    if (ext_error)
        *ext_error = 0;
    if (connected) {
        result = T2Q_ALREADY_CONNECTED_TO_QUIK;
        put_message(msg, msg_size, "Already connected to QUIK");
    } else if (!path || stat(path, &st) != 0 || !S_ISDIR(st.st_mode)) {
        result = T2Q_QUIK_TERMINAL_NOT_FOUND;
        put_message(msg, msg_size, "QUIK terminal not found at the given path");
    } else {
        connected = 1;
        snprintf(terminal_path, sizeof terminal_path, "%s", path);
        result = T2Q_SUCCESS;
        put_message(msg, msg_size, "");
        post_status(T2Q_DLL_CONNECTED, "DLL connected");
        post_status(T2Q_QUIK_CONNECTED, "QUIK connected to the server");
    }
    pthread_mutex_unlock(&lock);
    return result;
}

int32_t TRANS2QUIK_DISCONNECT(int32_t *ext_error, char *msg, uint32_t msg_size)
{
    int32_t result = T2Q_SUCCESS;
    pthread_mutex_lock(&lock);
    if (ext_error)
        *ext_error = 0;
    if (!connected) {
        result = T2Q_DLL_NOT_CONNECTED;
        put_message(msg, msg_size, "DLL not connected");
    } else {
        connected = 0;
        put_message(msg, msg_size, "");
        post_status(T2Q_QUIK_DISCONNECTED, "QUIK disconnected");
        post_status(T2Q_DLL_DISCONNECTED, "DLL disconnected");
    }
    pthread_mutex_unlock(&lock);
    return result;
}

int32_t TRANS2QUIK_IS_DLL_CONNECTED(int32_t *ext_error, char *msg, uint32_t msg_size)
{
    if (ext_error)
        *ext_error = 0;
    put_message(msg, msg_size, "");
    return connected ? T2Q_DLL_CONNECTED : T2Q_DLL_NOT_CONNECTED;
}

int32_t TRANS2QUIK_IS_QUIK_CONNECTED(int32_t *ext_error, char *msg, uint32_t msg_size)
{
    if (ext_error)
        *ext_error = 0;
    put_message(msg, msg_size, "");
    return connected ? T2Q_QUIK_CONNECTED : T2Q_DLL_NOT_CONNECTED;
}

/* the second argument is a pointer in the older interface and a value in the newer one; it is not used */
int32_t TRANS2QUIK_SET_CONNECTION_STATUS_CALLBACK(status_cb cb, intptr_t ext_error, char *msg, uint32_t msg_size)
{
    (void)ext_error;
    pthread_mutex_lock(&lock);
    on_status = cb;
    pthread_mutex_unlock(&lock);
    put_message(msg, msg_size, "");
    return T2Q_SUCCESS;
}

int32_t TRANS2QUIK_SET_TRANSACTIONS_REPLY_CALLBACK(reply_cb cb, int32_t *ext_error, char *msg, uint32_t msg_size)
{
    if (ext_error)
        *ext_error = 0;
    pthread_mutex_lock(&lock);
    on_reply = cb;
    pthread_mutex_unlock(&lock);
    put_message(msg, msg_size, "");
    return T2Q_SUCCESS;
}

/* finds "KEY=value" in a "KEY=value; KEY=value; " transaction string; returns 0 when absent */
static int field(const char *tr, const char *key, char *out, size_t out_size)
{
    size_t klen = strlen(key);
    const char *p = tr;
    while (*p) {
        while (*p == ' ' || *p == ';')
            p++;
        const char *eq = strchr(p, '=');
        const char *end = strchr(p, ';');
        if (!end)
            end = p + strlen(p);
        if (eq && eq < end && (size_t)(eq - p) == klen && strncmp(p, key, klen) == 0) {
            const char *v = eq + 1;
            while (v < end && *v == ' ')
                v++;
            size_t n = (size_t)(end - v);
            while (n > 0 && v[n - 1] == ' ')
                n--;
            if (n >= out_size)
                n = out_size - 1;
            memcpy(out, v, n);
            out[n] = 0;
            return 1;
        }
        p = end;
    }
    return 0;
}

/* a QUIK number: digits with an optional '.' (no other separator) */
static int number(const char *s, double *value)
{
    static locale_t c_locale;
    char *end;
    if (!*s || strchr(s, ','))
        return 0;
    if (!c_locale)
        c_locale = newlocale(LC_NUMERIC_MASK, "C", (locale_t)0);
    *value = strtod_l(s, &end, c_locale);
    return *end == 0;
}

static order_t *find_order(uint64_t number, int is_stop)
{
    for (size_t i = 0; i < order_count; i++)
        if (orders[i].number == number && orders[i].is_stop == is_stop)
            return &orders[i];
    return NULL;
}

/* checks and executes one transaction; caller holds the lock. Returns the reply code and fills the reply. */
static int32_t execute(const char *tr, order_t *reply, char *msg, size_t msg_size)
{
    char action[64] = "", value[64], key[64];
    double d;
    memset(reply, 0, sizeof *reply);
    field(tr, "ACTION", action, sizeof action);
    field(tr, "CLASSCODE", reply->class_code, sizeof reply->class_code);
    field(tr, "SECCODE", reply->sec_code, sizeof reply->sec_code);
    field(tr, "ACCOUNT", reply->account, sizeof reply->account);
    field(tr, "CLIENT_CODE", reply->client_code, sizeof reply->client_code);
    field(tr, "COMMENT", reply->brokerref, sizeof reply->brokerref);

    if (strcmp(action, "KILL_ORDER") == 0 || strcmp(action, "KILL_STOP_ORDER") == 0) {
        int is_stop = action[5] == 'S';
        if (!field(tr, is_stop ? "STOP_ORDER_KEY" : "ORDER_KEY", key, sizeof key) || !number(key, &d)) {
            snprintf(msg, msg_size, "Не указан номер заявки для снятия");
            return REPLY_REFUSED;
        }
        order_t *o = find_order((uint64_t)d, is_stop);
        if (!o || !o->active) {
            snprintf(msg, msg_size, "Не найдена заявка %s для снятия", key);
            return REPLY_NOT_EXECUTED;
        }
        o->active = 0;
        *reply = *o;
        snprintf(msg, msg_size, "%s %llu снята", is_stop ? "Стоп-заявка" : "Заявка", (unsigned long long)o->number);
        return REPLY_EXECUTED;
    }
    if (strcmp(action, "NEW_ORDER") != 0 && strcmp(action, "NEW_STOP_ORDER") != 0) {
        snprintf(msg, msg_size, "Неизвестное действие ACTION=%s", action);
        return REPLY_REFUSED;
    }
    if (!reply->class_code[0] || !reply->sec_code[0]) {
        snprintf(msg, msg_size, "Не указан инструмент (CLASSCODE, SECCODE)");
        return REPLY_REFUSED;
    }
    if (!field(tr, "OPERATION", value, sizeof value) || (strcmp(value, "B") != 0 && strcmp(value, "S") != 0)) {
        snprintf(msg, msg_size, "Неправильно указано направление операции");
        return REPLY_REFUSED;
    }
    if (!field(tr, "QUANTITY", value, sizeof value) || !number(value, &d) || d <= 0 || d != (int64_t)d) {
        snprintf(msg, msg_size, "Неправильно указано количество");
        return REPLY_REFUSED;
    }
    reply->quantity = reply->balance = (int64_t)d;
    reply->is_stop = action[4] == 'S';
    field(tr, "TYPE", value, sizeof value);
    int market = !reply->is_stop && strcmp(value, "M") == 0;
    /* every price field present must be a number; a limit order and a stop order need their price */
    static const char *prices[] = { "PRICE", "STOPPRICE", "STOPPRICE2", "OFFSET", "SPREAD", "LINKED_ORDER_PRICE" };
    for (size_t i = 0; i < sizeof prices / sizeof prices[0]; i++) {
        if (field(tr, prices[i], value, sizeof value) && !number(value, &d)) {
            snprintf(msg, msg_size, "Неправильно указано значение %s=%s", prices[i], value);
            return REPLY_REFUSED;
        }
    }
    if (!market && !field(tr, "PRICE", value, sizeof value) && !field(tr, "STOPPRICE", value, sizeof value)) {
        snprintf(msg, msg_size, "Не указана цена");
        return REPLY_REFUSED;
    }
    if (field(tr, reply->is_stop ? "STOPPRICE" : "PRICE", value, sizeof value))
        number(value, &reply->price);
    reply->number = reply->is_stop ? next_stop_number++ : next_order_number++;
    reply->active = 1;
    if (order_count == order_capacity) {
        order_capacity = order_capacity ? order_capacity * 2 : 64;
        orders = realloc(orders, order_capacity * sizeof(order_t));
    }
    orders[order_count++] = *reply;
    snprintf(msg, msg_size, "%s %llu успешно зарегистрирована", reply->is_stop ? "Стоп-заявка" : "Заявка", (unsigned long long)reply->number);
    return REPLY_EXECUTED;
}

/* what both send calls check first: connection, then ACTION and a numeric TRANS_ID */
static int32_t check(const char *tr, uint32_t *trans_id, int32_t *ext_error, char *msg, uint32_t msg_size)
{
    char value[32];
    double d;
    if (ext_error)
        *ext_error = 0;
    put_message(msg, msg_size, "");
    if (!connected) {
        put_message(msg, msg_size, "DLL not connected");
        return T2Q_DLL_NOT_CONNECTED;
    }
    if (!tr || !field(tr, "ACTION", value, sizeof value) || !field(tr, "TRANS_ID", value, sizeof value) || !number(value, &d) || d < 0) {
        put_message(msg, msg_size, "Wrong transaction syntax: ACTION and a numeric TRANS_ID are required");
        return T2Q_WRONG_SYNTAX;
    }
    *trans_id = (uint32_t)d;
    return T2Q_SUCCESS;
}

int32_t TRANS2QUIK_SEND_ASYNC_TRANSACTION(const char *tr, int32_t *ext_error, char *msg, uint32_t msg_size)
{
    uint32_t trans_id;
    int32_t checked = check(tr, &trans_id, ext_error, msg, msg_size);
    if (checked != T2Q_SUCCESS)
        return checked;
    pthread_mutex_lock(&lock);
    event_t *e = calloc(1, sizeof(event_t));
    e->is_reply = 1;
    e->trans_id = trans_id;
    e->reply_code = execute(tr, &e->order, e->msg, sizeof e->msg);
    post(e);
    pthread_mutex_unlock(&lock);
    return T2Q_SUCCESS;
}

int32_t TRANS2QUIK_SEND_SYNC_TRANSACTION(const char *tr, int32_t *reply_code, int32_t *trans_id, uint64_t *order_num,
    char *result_msg, uint32_t result_size, int32_t *ext_error, char *msg, uint32_t msg_size)
{
    uint32_t id;
    order_t reply;
    char text[256];
    int32_t checked = check(tr, &id, ext_error, msg, msg_size);
    if (checked != T2Q_SUCCESS)
        return checked;
    pthread_mutex_lock(&lock);
    *reply_code = execute(tr, &reply, text, sizeof text);
    pthread_mutex_unlock(&lock);
    *trans_id = (int32_t)id;
    *order_num = reply.number;
    put_message(result_msg, result_size, text);
    return T2Q_SUCCESS;
}

/* reply descriptor accessors: valid inside the reply callback */
const char *TRANS2QUIK_TRANSACTION_REPLY_CLASS_CODE(order_t *d) { return d ? d->class_code : NULL; }
const char *TRANS2QUIK_TRANSACTION_REPLY_SEC_CODE(order_t *d) { return d ? d->sec_code : NULL; }
const char *TRANS2QUIK_TRANSACTION_REPLY_FIRMID(order_t *d) { return d ? d->firm_id : NULL; }
const char *TRANS2QUIK_TRANSACTION_REPLY_ACCOUNT(order_t *d) { return d ? d->account : NULL; }
const char *TRANS2QUIK_TRANSACTION_REPLY_CLIENT_CODE(order_t *d) { return d ? d->client_code : NULL; }
const char *TRANS2QUIK_TRANSACTION_REPLY_BROKERREF(order_t *d) { return d ? d->brokerref : NULL; }
const char *TRANS2QUIK_TRANSACTION_REPLY_EXCHANGE_CODE(order_t *d) { return d ? d->exchange_code : NULL; }
double TRANS2QUIK_TRANSACTION_REPLY_PRICE(order_t *d) { return d ? d->price : 0; }
int64_t TRANS2QUIK_TRANSACTION_REPLY_QUANTITY(order_t *d) { return d ? d->quantity : 0; }
int64_t TRANS2QUIK_TRANSACTION_REPLY_BALANCE(order_t *d) { return d ? d->balance : 0; }
