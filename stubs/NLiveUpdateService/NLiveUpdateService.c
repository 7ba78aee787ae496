/*
 * Stands in for NLiveUpdateService.dll, the native live-update service behind
 * 005_TalriZaLiveUpdate (NativeAPI.cs). The real one asks the product's update
 * server; this one reads an update description on this machine:
 *   NLIVEUPDATE_DESCRIPTION        path of a text file of key=value lines:
 *                                  Product, Version, Package, ReleaseNotes
 *   NLIVEUPDATE_INSTALLED_VERSION  the installed version to compare with
 * A newer Version is offered as the App product. Downloading copies Package to
 * $TMPDIR/NLiveUpdate (progress through the callback); launching starts the copy.
 */
#define _GNU_SOURCE
#include <fcntl.h>
#include <iconv.h>
#include <pthread.h>
#include <spawn.h>
#include <stdbool.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

extern char **environ;

typedef int (*FUNCUPDATECALLBACK)(void *pUserData, int lCallBackType, void *pParam1, void *pParam2);

/* The records of LUConstant.cs: sequential, UTF-16 strings. */
typedef struct { int eProductType, eUpdateType; double dPackageSize; uint16_t szProductName[128], szCurrentVersion[64], szNewestVersion[64], szReleaseNotesURL[1024]; void *pInfoID; } NPRODUCTUPDATEINFO;
typedef struct { int eProductType, lIndex; void *pInfoID; int lErrorCode; double dTotalSize, dDownLoadSize; uint16_t szProductName[128], szDownloadPath[260]; } NDOWNLOADEDINFO;
typedef struct { int eProductType, lIndex; void *pInfoID; int lErrorCode; uint16_t szProductName[128], szDownloadPath[260]; } NLAUNCHINFO;

enum { PRODUCT_APP = 1, UPDATE_SETUP = 2, ERR_DOWNLOADING = 5, ERR_USER_ABORTED = 9 };
enum { CB_DOWNLOAD_PROGRESS = 3, CB_PRODUCT_DOWNLOADED, CB_DOWNLOAD_FINISHED, CB_PRODUCT_START_LAUNCH, CB_PRODUCT_LAUNCHED, CB_LAUNCH_FINISHED };

typedef struct {
    void *user;
    FUNCUPDATECALLBACK callback;
    volatile int cancelled, destroyed, busy;
    pthread_t worker;
    bool has_worker, selected;
    int count;
    char product[128], installed[64], newest[64], notes[1024], package[4096], downloaded[4096];
    double size;
} Manager;

/* The handle whose download runs on this thread, so a Destory from its callback can be told apart. */
static __thread Manager *downloading;

static void to_utf16(uint16_t *dst, size_t chars, const char *src)
{
    char *in = (char *)src, *out = (char *)dst;
    size_t inleft = strlen(src), outleft = (chars - 1) * 2;
    iconv_t cd = iconv_open("UTF-16LE", "UTF-8");
    memset(dst, 0, chars * 2);
    iconv(cd, &in, &inleft, &out, &outleft);
    iconv_close(cd);
}

static void from_utf16(char *dst, size_t size, const uint16_t *src)
{
    size_t n = 0;
    while (src[n]) n++;
    char *in = (char *)src, *out = dst;
    size_t inleft = n * 2, outleft = size - 1;
    iconv_t cd = iconv_open("UTF-8", "UTF-16LE");
    memset(dst, 0, size);
    iconv(cd, &in, &inleft, &out, &outleft);
    iconv_close(cd);
}

/* Dotted versions, part by part as numbers: "2.10" is newer than "2.9". */
static int compare_versions(const char *a, const char *b)
{
    while (*a || *b) {
        char *ea, *eb;
        long x = strtol(a, &ea, 10), y = strtol(b, &eb, 10);
        if (x != y) return x < y ? -1 : 1;
        a = *ea == '.' ? ea + 1 : ea;
        b = *eb == '.' ? eb + 1 : eb;
        if (a == ea && b == eb) break;
    }
    return 0;
}

static void notify(Manager *m, int type, void *param)
{
    if (!m->destroyed && m->callback) m->callback(m->user, type, param, NULL);
}

int NLiveUpdate_CheckNetwork(void)
{
    const char *path = getenv("NLIVEUPDATE_DESCRIPTION");
    return (path && access(path, R_OK) == 0) ? 0 : 1;
}

void *NLiveUpdate_CreateEx(bool bIsNTServices, void *pUserData, FUNCUPDATECALLBACK pCallback)
{
    Manager *m = calloc(1, sizeof(Manager));
    const char *installed = getenv("NLIVEUPDATE_INSTALLED_VERSION");
    if (!m) return NULL;
    m->user = pUserData;
    m->callback = pCallback;
    snprintf(m->installed, sizeof m->installed, "%s", installed ? installed : "");
    return m;
}

void *NLiveUpdate_Create(void *pUserData, FUNCUPDATECALLBACK pCallback)
{
    return NLiveUpdate_CreateEx(false, pUserData, pCallback);
}

bool NLiveUpdate_DownloadConfigFile(Manager *m)
{
    const char *path = getenv("NLIVEUPDATE_DESCRIPTION");
    char line[4096];
    struct stat st;
    FILE *f = path ? fopen(path, "r") : NULL;
    if (!f) return false;
    m->product[0] = m->newest[0] = m->notes[0] = m->package[0] = 0;
    while (fgets(line, sizeof line, f)) {
        char *value = strchr(line, '=');
        if (!value) continue;
        *value++ = 0;
        value[strcspn(value, "\r\n")] = 0;
        if (!strcmp(line, "Product")) snprintf(m->product, sizeof m->product, "%s", value);
        else if (!strcmp(line, "Version")) snprintf(m->newest, sizeof m->newest, "%s", value);
        else if (!strcmp(line, "Package")) snprintf(m->package, sizeof m->package, "%s", value);
        else if (!strcmp(line, "ReleaseNotes")) snprintf(m->notes, sizeof m->notes, "%s", value);
    }
    fclose(f);
    if (!m->newest[0] || !m->package[0]) return false;
    m->size = stat(m->package, &st) == 0 ? (double)st.st_size : 0;
    m->count = compare_versions(m->newest, m->installed) > 0 ? 1 : 0;
    return true;
}

int NLiveUpdate_GetUpdateProductsCount(Manager *m)
{
    return m->count;
}

int NLiveUpdate_GetUpdateProductByIndex(Manager *m, int lIndex, NPRODUCTUPDATEINFO *info)
{
    if (lIndex < 0 || lIndex >= m->count) return -1;
    info->eProductType = PRODUCT_APP;
    info->eUpdateType = UPDATE_SETUP;
    info->dPackageSize = m->size;
    to_utf16(info->szProductName, 128, m->product);
    to_utf16(info->szCurrentVersion, 64, m->installed);
    to_utf16(info->szNewestVersion, 64, m->newest);
    to_utf16(info->szReleaseNotesURL, 1024, m->notes);
    info->pInfoID = m->product;
    return 0;
}

int NLiveUpdate_SetUpdateProduct(Manager *m, void *pInfoID)
{
    m->selected = m->count > 0 && pInfoID == m->product;
    return m->selected ? 0 : -1;
}

/* Copies the package in chunks, reporting each one; a Cancel stops it between chunks. */
static void *download(void *arg)
{
    Manager *m = downloading = arg;
    NDOWNLOADEDINFO info = { PRODUCT_APP, 0, m->product, 0, m->size, 0 };
    const char *tmp = getenv("TMPDIR"), *name = strrchr(m->package, '/');
    char dir[4096], dest[4096], buffer[65536];
    ssize_t n = 0;
    snprintf(dir, sizeof dir, "%s/NLiveUpdate", tmp && *tmp ? tmp : "/tmp");
    mkdir(dir, 0755);
    snprintf(dest, sizeof dest, "%.2000s/%.2000s", dir, name ? name + 1 : m->package);
    to_utf16(info.szProductName, 128, m->product);
    to_utf16(info.szDownloadPath, 260, dest);
    int in = open(m->package, O_RDONLY), out = open(dest, O_WRONLY | O_CREAT | O_TRUNC, 0755);
    if (in < 0 || out < 0) info.lErrorCode = ERR_DOWNLOADING;
    while (!info.lErrorCode && (n = read(in, buffer, sizeof buffer)) > 0) {
        if (m->cancelled) { info.lErrorCode = ERR_USER_ABORTED; break; }
        if (write(out, buffer, n) != n) { info.lErrorCode = ERR_DOWNLOADING; break; }
        info.dDownLoadSize += n;
        notify(m, CB_DOWNLOAD_PROGRESS, &info);
    }
    if (n < 0) info.lErrorCode = ERR_DOWNLOADING;
    if (in >= 0) close(in);
    if (out >= 0) close(out);
    if (info.lErrorCode) unlink(dest);
    else snprintf(m->downloaded, sizeof m->downloaded, "%s", dest);
    notify(m, CB_PRODUCT_DOWNLOADED, &info);
    notify(m, CB_DOWNLOAD_FINISHED, NULL);
    m->busy = 0;
    downloading = NULL;
    if (m->destroyed) {
        if (m->has_worker) pthread_detach(pthread_self());
        free(m);
    }
    return NULL;
}

int NLiveUpdate_DownloadProductsEx(Manager *m, bool bASync)
{
    if (!m->selected || m->busy) return -1;
    if (m->has_worker) pthread_join(m->worker, NULL);
    m->has_worker = false;
    m->cancelled = 0;
    m->downloaded[0] = 0;
    m->busy = 1;
    if (!bASync) { download(m); return 0; }
    m->has_worker = true;
    if (pthread_create(&m->worker, NULL, download, m) != 0) { m->has_worker = false; m->busy = 0; return -1; }
    return 0;
}

int NLiveUpdate_DownloadProducts(Manager *m)
{
    return NLiveUpdate_DownloadProductsEx(m, false);
}

/* Starts the downloaded package; the launch is not waited for, so bASync changes nothing. */
int NLiveUpdate_LaunchProductsEx(Manager *m, bool bASync)
{
    NLAUNCHINFO info = { PRODUCT_APP, 0, m->product, 0 };
    char *argv[] = { m->downloaded, NULL };
    pid_t pid;
    if (!m->downloaded[0]) return -1;
    to_utf16(info.szProductName, 128, m->product);
    to_utf16(info.szDownloadPath, 260, m->downloaded);
    notify(m, CB_PRODUCT_START_LAUNCH, &info);
    info.lErrorCode = posix_spawn(&pid, m->downloaded, NULL, NULL, argv, environ);
    notify(m, CB_PRODUCT_LAUNCHED, &info);
    notify(m, CB_LAUNCH_FINISHED, NULL);
    return info.lErrorCode;
}

int NLiveUpdate_LaunchProducts(Manager *m)
{
    return NLiveUpdate_LaunchProductsEx(m, false);
}

bool NLiveUpdate_Cancel(Manager *m)
{
    m->cancelled = 1;
    return true;
}

/* Waits for a running download; called from inside its callback, the download frees the handle. */
void NLiveUpdate_Destory(Manager *m)
{
    m->cancelled = 1;
    if (downloading == m) { m->destroyed = 1; return; }
    if (m->has_worker) pthread_join(m->worker, NULL);
    free(m);
}

/* There are no Windows logon sessions here, so there is no session user's SID to give. */
int NLiveUpdate_NTServicesGetCurrentSessionSID(uint16_t *szSID, uint16_t *szDomainName)
{
    return -1;
}

/* Runs the program as this process's own user, in the given folder. */
int NLiveUpdate_NTLaunchAsUser(const uint16_t *szWorkingDir, const uint16_t *szExeFullPath, const uint16_t *szCndLine)
{
    char dir[4096], exe[4096], cmd[4096];
    char *argv[] = { exe, NULL, NULL };
    posix_spawn_file_actions_t actions;
    pid_t pid;
    from_utf16(dir, sizeof dir, szWorkingDir);
    from_utf16(exe, sizeof exe, szExeFullPath);
    from_utf16(cmd, sizeof cmd, szCndLine);
    argv[1] = cmd[0] ? cmd : NULL;
    posix_spawn_file_actions_init(&actions);
    posix_spawn_file_actions_addchdir_np(&actions, dir);
    int result = posix_spawn(&pid, exe, &actions, NULL, argv, environ);
    posix_spawn_file_actions_destroy(&actions);
    return result;
}
