/*
 * Stand-in for the COM port redirector driver and its interface library sCprIF.dll.
 * The real driver is a Windows kernel device these machines lack; this small shared library
 * (libsCprIF.so, found by Mono for "sCprIF.dll") answers the calls the program makes through
 * CprIfWrapper, with the same marshalled structs:
 *  - ports, firewall list, default port info and statuses are kept in one state file
 *    ($CPRIF_STATE, default ~/.cprif-state), so what one run saves the next run reads;
 *  - a port held without settings (a "port N 0 0 0" line in the state file) is an orphan: it counts
 *    in the port usage but not in the CPR map, has empty device properties, and CprReleasePort frees it;
 *  - the machine's other serial ports are the COMn links in the working directory (the socat ptys);
 *  - the network of device servers is the text file $CPRIF_DEVICES (default ~/.cprif-devices),
 *    one device a line: id|ip|mac|device name|port 1 name|port 2 name|tcp port 1|tcp port 2;
 *  - every call is recorded in an in-process interface log (CprEventLog records).
 * Errors are the negative CPRCUSTOM_STATUS codes of Lormerio.CprLib.CprIf.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <stdint.h>
#include <stdarg.h>
#include <unistd.h>
#include <pthread.h>
#include <sys/time.h>

#define ST_INVALID_ARG -1
#define ST_NO_DEVICES -5
#define ST_PORT_NOT_FOUND -7
#define ST_NO_EVENT_LOG -16
#define ST_NO_DEVICE -18
#define ST_FILE_OPEN -19
#define ST_FILE_INVALID -20
#define ST_FILE_WRITE -21
#define ST_FILE_PARSE -23
#define ST_PORT_EXISTS -25
#define ST_INVALID_PORT -26
#define MAX_PORTS 256

typedef struct { int32_t portNumber; uint16_t portName[8]; int32_t AES; uint8_t AESKey[32]; int32_t ints[16];
                 uint8_t ServicesArray[17 * 64]; } CprPortInfo;                 /* 1208 bytes */
typedef struct { int32_t numPorts; uint8_t PortArray[5140]; } CprPortMap;      /* 20-byte entries */
typedef struct { int32_t portNumber; uint16_t comStatus, networkStatus; char Address[16]; int32_t Port; } CprPortStatus;
typedef struct { char id[4]; uint8_t macAddr[6]; uint32_t inAddr; char ipAddr[16]; char devName[34];
                 char port1Name[34]; char port2Name[34]; int32_t tcpPort1, tcpPort2; char interfaceIpAddr[16]; } CprDeviceInfo;
typedef struct { uint16_t friendlyName[100], deviceName[100], service[100]; } CprDeviceProps;
typedef struct { uint64_t ticks; uint32_t type, subType, flags; int16_t comPort, tcpPort; uint32_t ipAddr, status;
                 uint8_t msg[128]; uint32_t sessionId; } CprEventLog;
typedef struct { uint32_t signature, numEventLogs, numWrites, pad, begNdx, endNdx, readNdx, writeNdx; } CprEventLogHeader;
typedef struct { CprEventLogHeader header; CprEventLog *eventLogPtr; } CprEventLogBuffer;
typedef struct { uint32_t CprEventLogFilter, CprELIoctlFilter, CprEventFlags, CprTraceFlags, CprComPorts[8]; } CprFilterData;

typedef struct { int used, hasInfo; CprPortInfo info; uint16_t comStatus, netStatus; } Port;
typedef struct { uint32_t port, proto; char name[128]; } FwPort;

static Port ports[MAX_PORTS + 1];
static CprPortInfo defInfo; static int hasDef;
static FwPort fwPorts[64]; static int nFwPorts;
static char fwApps[64][256]; static int nFwApps;
static CprFilterData filter;
static uint32_t changed[8];
static int cancelWait;
static pthread_mutex_t mtx = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t cond = PTHREAD_COND_INITIALIZER;

/* ---- interface log ---- */
#define LOG_SIZE 512
static CprEventLog logRing[LOG_SIZE];
static CprEventLogBuffer logBuf; static void *logSlot = &logBuf;
static CprEventLog *logCur; static uint32_t logRead, logWrite, logOpen;

static void logCall(int port, int status, const char *fmt, ...)
{
    struct timeval tv; va_list ap; CprEventLog *e = &logRing[logWrite % LOG_SIZE];
    gettimeofday(&tv, NULL);
    memset(e, 0, sizeof *e);
    e->ticks = 116444736000000000ULL + (uint64_t)tv.tv_sec * 10000000ULL + tv.tv_usec * 10ULL;   /* FILETIME */
    e->comPort = (int16_t)port; e->status = (uint32_t)status; e->subType = status < 0 ? 2 : 0;
    va_start(ap, fmt); vsnprintf((char *)e->msg, sizeof e->msg, fmt, ap); va_end(ap);
    logWrite++;
    if (logWrite - logRead > LOG_SIZE) logRead = logWrite - LOG_SIZE;
    logBuf.header.numWrites = logWrite; logBuf.header.writeNdx = logWrite % LOG_SIZE;
}

/* ---- state file ---- */
static const char *path(const char *env, const char *name, char *buf)
{
    const char *p = getenv(env);
    if (p && *p) return p;
    snprintf(buf, 512, "%s/%s", getenv("HOME") ? getenv("HOME") : ".", name);
    return buf;
}
/* The driver takes Windows file names: each backslash becomes a slash. */
static FILE *openWinPath(const char *file, const char *mode)
{
    char buf[1024]; snprintf(buf, sizeof buf, "%s", file);
    for (char *c = buf; *c; c++) if (*c == '\\') *c = '/';
    return fopen(buf, mode);
}
static void hexOut(FILE *f, const void *p, size_t n) { for (size_t i = 0; i < n; i++) fprintf(f, "%02x", ((const uint8_t *)p)[i]); }
static int hexIn(const char *s, void *p, size_t n)
{
    for (size_t i = 0; i < n; i++) { unsigned v; if (sscanf(s + 2 * i, "%2x", &v) != 1) return -1; ((uint8_t *)p)[i] = (uint8_t)v; }
    return 0;
}
/* Each call holds the state lock from its load() to its return, so threads do not interleave. */
static pthread_mutex_t stateMtx = PTHREAD_MUTEX_INITIALIZER;
static void unlockState(int *unused) { pthread_mutex_unlock(&stateMtx); }
#define LOAD() pthread_mutex_lock(&stateMtx); int stateLock __attribute__((cleanup(unlockState))) = 0; load()

static void load(void)
{
    char buf[512], line[4096]; FILE *f = fopen(path("CPRIF_STATE", ".cprif-state", buf), "r");
    memset(ports, 0, sizeof ports); hasDef = 0; nFwPorts = 0; nFwApps = 0;
    if (!f) return;
    while (fgets(line, sizeof line, f)) {
        int n, i, c, s; char hex[2600];
        line[strcspn(line, "\n")] = 0;
        if (sscanf(line, "port %d %d %d %d %2599s", &n, &i, &c, &s, hex) >= 4 && n > 0 && n <= MAX_PORTS) {
            ports[n].used = 1; ports[n].hasInfo = i; ports[n].comStatus = c; ports[n].netStatus = s;
            if (i) hexIn(hex, &ports[n].info, sizeof(CprPortInfo));
        } else if (sscanf(line, "default %2599s", hex) == 1) hasDef = !hexIn(hex, &defInfo, sizeof defInfo);
        else if (!strncmp(line, "fwport ", 7) && nFwPorts < 64) {
            FwPort *p = &fwPorts[nFwPorts]; int k = 0;
            if (sscanf(line + 7, "%u %u %n", &p->port, &p->proto, &k) >= 2) { snprintf(p->name, sizeof p->name, "%s", line + 7 + k); nFwPorts++; }
        } else if (!strncmp(line, "fwapp ", 6) && nFwApps < 64) snprintf(fwApps[nFwApps++], 256, "%s", line + 6);
    }
    fclose(f);
}
static int save(void)
{
    char buf[512], tmp[520]; FILE *f; const char *file = path("CPRIF_STATE", ".cprif-state", buf);
    snprintf(tmp, sizeof tmp, "%s.tmp", file);
    if (!(f = fopen(tmp, "w"))) return -12;
    for (int n = 1; n <= MAX_PORTS; n++) if (ports[n].used) {
        fprintf(f, "port %d %d %d %d ", n, ports[n].hasInfo, ports[n].comStatus, ports[n].netStatus);
        if (ports[n].hasInfo) hexOut(f, &ports[n].info, sizeof(CprPortInfo));
        fputc('\n', f);
    }
    if (hasDef) { fputs("default ", f); hexOut(f, &defInfo, sizeof defInfo); fputc('\n', f); }
    for (int i = 0; i < nFwPorts; i++) fprintf(f, "fwport %u %u %s\n", fwPorts[i].port, fwPorts[i].proto, fwPorts[i].name);
    for (int i = 0; i < nFwApps; i++) fprintf(f, "fwapp %s\n", fwApps[i]);
    fclose(f);
    return rename(tmp, file) ? -12 : 0;   /* readers in other processes see the old or the new file */
}
static void markChanged(int n)
{
    pthread_mutex_lock(&mtx);
    changed[(n - 1) >> 5] |= 1u << ((n - 1) & 31);
    pthread_cond_broadcast(&cond);
    pthread_mutex_unlock(&mtx);
}
static int validPort(int n) { return n > 0 && n <= MAX_PORTS; }
static int serialPortFile(int n) { char name[16]; snprintf(name, sizeof name, "COM%d", n); return access(name, F_OK) == 0; }
static void wput(uint16_t *dst, size_t n, const char *src) { size_t i = 0; for (; i + 1 < n && src[i]; i++) dst[i] = (uint8_t)src[i]; dst[i] = 0; }

/* ---- ports ---- */
int CprIsAdmin(void) { return geteuid() == 0 ? 1 : 0; }

int CprGetPortMap(CprPortMap *map)
{
    int k = 0; LOAD();
    memset(map, 0, sizeof *map);
    for (int n = 1; n <= MAX_PORTS && k < 257; n++) if (ports[n].used && ports[n].hasInfo) {   /* an orphan is not mapped */
        memcpy(map->PortArray + 20 * k, &n, 4);
        k++;
    }
    map->numPorts = k;
    logCall(0, 0, "CprGetPortMap: %d ports", k);
    return 0;
}

int CprGetPortUsage(uint8_t *buffer, int size, int *reported)
{
    *reported = MAX_PORTS;
    if (!buffer || size <= 0) return 0;
    LOAD();
    memset(buffer, 0, size);
    for (int n = 1; n <= MAX_PORTS && n <= size; n++)
        if (ports[n].used || serialPortFile(n)) buffer[n - 1] = 1;
    return 0;
}

int GetPortInfoFromDriver(CprPortInfo *info, int port)
{
    LOAD();
    if (!validPort(port) || !ports[port].used || !ports[port].hasInfo) return ST_PORT_NOT_FOUND;
    *info = ports[port].info;
    return 0;
}

int CprSetPortInfo(CprPortInfo *info)
{
    int n = info->portNumber, st = 0;
    LOAD();
    if (!validPort(n) || !ports[n].used) st = ST_PORT_NOT_FOUND;
    else { ports[n].info = *info; ports[n].hasInfo = 1; st = save(); }
    logCall(n, st, "CprSetPortInfo COM%d: %d", n, st);
    return st;
}

int CprGetDefaultPortInfo(CprPortInfo *info) { LOAD(); if (!hasDef) return ST_PORT_NOT_FOUND; *info = defInfo; return 0; }
int CprSetDefaultPortInfo(CprPortInfo *info) { LOAD(); defInfo = *info; hasDef = 1; logCall(0, 0, "CprSetDefaultPortInfo"); return save(); }

int CprAddPort(int port, int updateDriver)
{
    int st = 0; LOAD();
    if (!validPort(port)) st = ST_INVALID_PORT;
    else if (ports[port].used) st = ST_PORT_EXISTS;
    else { memset(&ports[port], 0, sizeof(Port)); ports[port].used = 1; st = save(); }
    logCall(port, st, "CprAddPort COM%d: %d", port, st);
    return st;
}

int AddPorts(uint8_t *list, int num)
{
    LOAD();
    for (int i = 0; i < num; i++) {
        int n = list[i];
        if (!validPort(n) || ports[n].used) { list[i] = 0; continue; }
        memset(&ports[n], 0, sizeof(Port)); ports[n].used = 1;
        logCall(n, 0, "AddPorts COM%d", n);
    }
    return save();
}

int CprRemovePort(int port)
{
    int st = 0; LOAD();
    if (!validPort(port) || !ports[port].used) st = ST_PORT_NOT_FOUND;
    else { memset(&ports[port], 0, sizeof(Port)); st = save(); }
    logCall(port, st, "CprRemovePort COM%d: %d", port, st);
    return st;
}

int CprReleasePort(int port)
{
    int st = 0; LOAD();
    if (!validPort(port) || !ports[port].used) st = ST_PORT_NOT_FOUND;
    else if (ports[port].hasInfo) st = ST_INVALID_ARG;   /* only a port without settings is an orphan */
    else { memset(&ports[port], 0, sizeof(Port)); st = save(); }
    logCall(port, st, "CprReleasePort COM%d: %d", port, st);
    return st;
}

int GetDeviceProps(int port, CprDeviceProps *props)
{
    char buf[64];
    LOAD(); memset(props, 0, sizeof *props);
    if (validPort(port) && !ports[port].used && serialPortFile(port)) {   /* another serial port */
        snprintf(buf, sizeof buf, "Serial Port (COM%d)", port); wput(props->friendlyName, 100, buf);
        wput(props->deviceName, 100, "\\Device\\Serial"); wput(props->service, 100, "Serial");
        return 0;
    }
    if (!validPort(port) || !ports[port].used) return ST_PORT_NOT_FOUND;
    if (!ports[port].hasInfo) return 0;                                     /* an orphan has no device */
    snprintf(buf, sizeof buf, "Secure Com Port (COM%d)", port); wput(props->friendlyName, 100, buf);
    snprintf(buf, sizeof buf, "\\Device\\sCpr%d", port); wput(props->deviceName, 100, buf);
    wput(props->service, 100, "sCpr");
    return 0;
}

/* ---- status ---- */
int CprGetPortStatus(CprPortStatus *s)
{
    int n = s->portNumber; LOAD();
    if (!validPort(n) || !ports[n].used) return ST_PORT_NOT_FOUND;
    s->comStatus = ports[n].comStatus; s->networkStatus = ports[n].netStatus;
    memset(s->Address, 0, sizeof s->Address); s->Port = 0;
    if (ports[n].hasInfo && ports[n].info.ints[15] > 0) {        /* NumServices: first service's address and port */
        const uint8_t *svc = ports[n].info.ServicesArray; int32_t p; char a[16] = {0};
        memcpy(&p, svc + 4, 4);
        for (int i = 0; i < 15 && svc[8 + 2 * i]; i++) a[i] = (char)svc[8 + 2 * i];
        memcpy(s->Address, a, 16); s->Port = p;
    }
    return 0;
}

int CprGetComStatus(uint32_t *status, int *len, int wait)
{
    int words = *len / 4, st = 1; struct timespec ts; struct timeval tv;
    pthread_mutex_lock(&mtx);
    if (wait) {
        gettimeofday(&tv, NULL); ts.tv_sec = tv.tv_sec + 1; ts.tv_nsec = tv.tv_usec * 1000;
        while (!cancelWait && !(changed[0] | changed[1] | changed[2] | changed[3] | changed[4] | changed[5] | changed[6] | changed[7]))
            if (pthread_cond_timedwait(&cond, &mtx, &ts)) break;
    }
    if (!cancelWait) for (int i = 0; i < 8; i++) if (changed[i]) st = 0;
    if (st == 0) for (int i = 0; i < 8 && i < words; i++) { status[i] = changed[i]; changed[i] = 0; }
    cancelWait = 0;
    pthread_mutex_unlock(&mtx);
    return st;
}

int CprCancelComStatus(void)
{
    pthread_mutex_lock(&mtx); cancelWait = 1; pthread_cond_broadcast(&cond); pthread_mutex_unlock(&mtx);
    return 0;
}

static int setStatus(int port, int com, int net, const char *what)
{
    int st = 0; LOAD();
    if (!validPort(port) || !ports[port].used) st = ST_PORT_NOT_FOUND;
    else {
        if (com >= 0) ports[port].comStatus = (uint16_t)com;
        if (net >= 0) ports[port].netStatus = (uint16_t)net;
        st = save(); markChanged(port);
    }
    logCall(port, st, "%s COM%d: %d", what, port, st);
    return st;
}
int CprDriverPartOnlyCloseComPort(int port) { return setStatus(port, 0, 0, "CprDriverPartOnlyCloseComPort"); }
int CprDisconnectNetwork(int port) { return setStatus(port, -1, 0, "CprDisconnectNetwork"); }

/* ---- .cpc files ---- */
int CprExportComPortConfigFile(const char *file, const CprPortInfo *infos, uint32_t count)
{
    FILE *f = openWinPath(file, "w");
    if (!f) { logCall(0, ST_FILE_OPEN, "Export %s: cannot open", file); return ST_FILE_OPEN; }
    fprintf(f, "CPC 1 %u\n", count);
    for (uint32_t i = 0; i < count; i++) { hexOut(f, &infos[i], sizeof(CprPortInfo)); fputc('\n', f); }
    int st = fclose(f) ? ST_FILE_WRITE : 0;
    logCall(0, st, "CprExportComPortConfigFile %u ports", count);
    return st;
}

int CprImportComPortConfigFile(const char *file, CprPortInfo **out, uint32_t *count)
{
    FILE *f = openWinPath(file, "r"); char line[4096]; unsigned n = 0;
    if (!f) return ST_FILE_OPEN;
    if (!fgets(line, sizeof line, f) || sscanf(line, "CPC 1 %u", &n) != 1 || n > MAX_PORTS) { fclose(f); return ST_FILE_INVALID; }
    CprPortInfo *a = calloc(n ? n : 1, sizeof(CprPortInfo));
    for (unsigned i = 0; i < n; i++)
        if (!fgets(line, sizeof line, f) || strlen(line) < 2 * sizeof(CprPortInfo) || hexIn(line, &a[i], sizeof(CprPortInfo))) {
            free(a); fclose(f); return ST_FILE_PARSE;
        }
    fclose(f);
    *out = a; *count = n;
    logCall(0, 0, "CprImportComPortConfigFile %u ports", n);
    return 0;
}

void CprFreeBuffer(void *p) { free(p); }

/* ---- device servers ---- */
static int readDevices(CprDeviceInfo **out)
{
    char buf[512], line[1024]; int n = 0; CprDeviceInfo *a = NULL;
    FILE *f = fopen(path("CPRIF_DEVICES", ".cprif-devices", buf), "r");
    if (!f) { *out = NULL; return 0; }
    while (fgets(line, sizeof line, f)) {
        char *fld[8] = {0}, *p = line; int k = 0;
        line[strcspn(line, "\r\n")] = 0;
        if (!*line || *line == '#') continue;
        while (k < 8) { fld[k++] = p; p = strchr(p, '|'); if (!p) break; *p++ = 0; }
        if (k < 8) continue;
        a = realloc(a, (n + 1) * sizeof *a); CprDeviceInfo *d = &a[n++]; memset(d, 0, sizeof *d);
        strncpy(d->id, fld[0], 3); strncpy(d->ipAddr, fld[1], 15);
        unsigned m[6] = {0}; sscanf(fld[2], "%x:%x:%x:%x:%x:%x", &m[0], &m[1], &m[2], &m[3], &m[4], &m[5]);
        for (int i = 0; i < 6; i++) d->macAddr[i] = (uint8_t)m[i];
        unsigned b[4] = {0}; sscanf(fld[1], "%u.%u.%u.%u", &b[0], &b[1], &b[2], &b[3]);
        d->inAddr = b[0] | b[1] << 8 | b[2] << 16 | b[3] << 24;
        strncpy(d->devName, fld[3], 33); strncpy(d->port1Name, fld[4], 33); strncpy(d->port2Name, fld[5], 33);
        d->tcpPort1 = atoi(fld[6]); d->tcpPort2 = atoi(fld[7]); strcpy(d->interfaceIpAddr, "127.0.0.1");
    }
    fclose(f);
    *out = a;
    return n;
}

int CprFindDevices(CprDeviceInfo **out, int *num, int timeout)
{
    CprDeviceInfo *a; int n = readDevices(&a);
    *num = n;
    logCall(0, n ? 0 : ST_NO_DEVICES, "CprFindDevices: %d devices", n);
    if (!n) { free(a); return ST_NO_DEVICES; }
    *out = a;
    return 0;
}

int CprSetDeviceAndPortNames(const char *ip, const char *devName, const char *p1, const char *p2, uint32_t timeout)
{
    CprDeviceInfo *a; int n = readDevices(&a), found = -1; char buf[512];
    for (int i = 0; i < n; i++) if (!strcmp(a[i].ipAddr, ip)) found = i;
    if (found < 0) { free(a); logCall(0, ST_NO_DEVICE, "CprSetDeviceAndPortNames %s: no device", ip); return ST_NO_DEVICE; }
    snprintf(a[found].devName, 34, "%s", devName); snprintf(a[found].port1Name, 34, "%s", p1 ? p1 : "");
    snprintf(a[found].port2Name, 34, "%s", p2 ? p2 : "");
    FILE *f = fopen(path("CPRIF_DEVICES", ".cprif-devices", buf), "w");
    if (!f) { free(a); return ST_FILE_WRITE; }
    for (int i = 0; i < n; i++) {
        const uint8_t *m = a[i].macAddr;
        fprintf(f, "%s|%s|%02x:%02x:%02x:%02x:%02x:%02x|%s|%s|%s|%d|%d\n", a[i].id, a[i].ipAddr, m[0], m[1], m[2], m[3], m[4], m[5],
                a[i].devName, a[i].port1Name, a[i].port2Name, a[i].tcpPort1, a[i].tcpPort2);
    }
    fclose(f); free(a);
    logCall(0, 0, "CprSetDeviceAndPortNames %s", ip);
    return 0;
}

/* ---- firewall ---- */
static int fwFind(uint32_t port, uint32_t proto) { for (int i = 0; i < nFwPorts; i++) if (fwPorts[i].port == port && fwPorts[i].proto == proto) return i; return -1; }
static int appFind(const char *app)   /* entries are "name<TAB>description" */
{
    size_t n = strlen(app);
    for (int i = 0; i < nFwApps; i++) if (!strncmp(fwApps[i], app, n) && fwApps[i][n] == '\t') return i;
    return -1;
}
static void narrow(char *dst, size_t n, const uint16_t *w) { size_t i = 0; for (; w && w[i] && i + 1 < n; i++) dst[i] = (char)w[i]; dst[i] = 0; }
int CprFW_IsFirewallEnabled(int *on) { *on = 1; return 0; }
int CprFW_IsExcludePortInList(uint32_t port, uint32_t proto, int *in) { LOAD(); *in = fwFind(port, proto) >= 0; return 0; }
int CprFW_AddExcludePort(uint32_t port, uint32_t proto, const uint16_t *name)
{
    LOAD();
    if (fwFind(port, proto) < 0 && nFwPorts < 64) {
        fwPorts[nFwPorts].port = port; fwPorts[nFwPorts].proto = proto; narrow(fwPorts[nFwPorts].name, 128, name); nFwPorts++;
    }
    logCall(0, 0, "CprFW_AddExcludePort %u/%u", port, proto);
    return save();
}
int CprFW_RemoveExcludePort(uint32_t port, uint32_t proto)
{
    int i; LOAD();
    if ((i = fwFind(port, proto)) < 0) return ST_INVALID_ARG;
    fwPorts[i] = fwPorts[--nFwPorts];
    logCall(0, 0, "CprFW_RemoveExcludePort %u/%u", port, proto);
    return save();
}
int CprFW_IsAppNameInList(const char *app, int *in) { LOAD(); *in = appFind(app) >= 0; return 0; }
int CprFW_AddAppName(const uint16_t *app, const uint16_t *name)
{
    char a[128], nm[120]; narrow(a, sizeof a, app); narrow(nm, sizeof nm, name);
    LOAD();
    if (appFind(a) < 0 && nFwApps < 64) snprintf(fwApps[nFwApps++], 256, "%s\t%s", a, nm);
    logCall(0, 0, "CprFW_AddAppName %s", a);
    return save();
}

/* ---- interface log and its filter ---- */
int SetFilterData(const CprFilterData *f) { filter = *f; logCall(0, 0, "SetFilterData"); return 0; }
int GetFilterData(CprFilterData *f) { *f = filter; return 0; }

int GetEventLogBuffer(uint32_t *handle, void ***bufPtr, uint32_t num)
{
    logBuf.header.signature = 0x43505249; logBuf.header.numEventLogs = LOG_SIZE; logBuf.header.endNdx = LOG_SIZE;
    logBuf.header.pad = 0xFFFFFFFFu; logBuf.eventLogPtr = logRing;
    logOpen = 1; *handle = 1; *bufPtr = &logSlot;
    return 0;
}
int CloseEventLogBuffer(uint32_t handle, void *bufPtr) { if (!logOpen) return ST_NO_EVENT_LOG; logOpen = 0; return 0; }
int WaitEventLog(void) { for (int i = 0; i < 10 && logRead == logWrite; i++) usleep(50000); return logRead == logWrite ? 1 : 0; }
int GetNextEventLog(void *bufPtr, CprEventLog ***elPtr)
{
    if (!logOpen) return ST_NO_EVENT_LOG;
    if (logRead == logWrite) return 1;
    logCur = &logRing[logRead++ % LOG_SIZE];
    logBuf.header.readNdx = logRead % LOG_SIZE;
    *elPtr = &logCur;
    return 0;
}
