/* Stand-in for the Windows account-to-SID lookup (advapi32's LookupAccountName and ConvertSidToStringSid), which
   BasicCredential calls and Mono does not have. An account's SID is the objectSid of its section in the host files
   of STANDIN_HOSTS: a domain account's [LDAP] object (by sAMAccountName) on a host whose crossRef names that
   domain (nETBIOSName), a local account's [WinNT user] on that machine. The SID buffer it fills holds the SID's
   text, which ConvertSidToStringSid hands back. */
#include <dirent.h>
#include <errno.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <unistd.h>

#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_NONE_MAPPED 1332

static char *trim(char *s)
{
    while (*s == ' ' || *s == '\t') s++;
    char *end = s + strlen(s);
    while (end > s && (end[-1] == ' ' || end[-1] == '\t' || end[-1] == '\r' || end[-1] == '\n')) *--end = 0;
    return s;
}

/* Reads "name=value" lines of one host file; Pass 0 finds the domain it serves, pass 1 the account. */
static int find_in_file(const char *path, const char *host, const char *domain, const char *user, char *sid, size_t size)
{
    char local[256] = "", line[4096], kind[64] = "", arg[512] = "", sam[512] = "", found[512] = "";
    int serves = 0, found_ok = 0;
    gethostname(local, sizeof local - 1);
    local[strcspn(local, ".")] = 0;
    if (strcasecmp(host, domain) == 0 || (strcmp(host, "localhost") == 0 && strcasecmp(local, domain) == 0))
        serves = 2; /* the machine itself, for its [WinNT] accounts */
    for (int pass = 0; pass < 2 && !found_ok; pass++) {
        FILE *f = fopen(path, "r");
        if (!f) return 0;
        kind[0] = arg[0] = sam[0] = found[0] = 0;
        while (!found_ok && fgets(line, sizeof line, f)) {
            char *l = trim(line), *eq = strchr(l, '=');
            if (*l == '[') {
                l[strcspn(l, "]")] = 0;
                char *space = strchr(l + 1, ' ');
                snprintf(kind, sizeof kind, "%.*s", space ? (int)(space - l - 1) : (int)strlen(l + 1), l + 1);
                snprintf(arg, sizeof arg, "%s", space ? trim(space) : "");
                sam[0] = found[0] = 0;
            } else if (eq) {
                *eq = 0;
                char *name = trim(l), *value = trim(eq + 1);
                if (pass == 0 && strcasecmp(name, "nETBIOSName") == 0 && strcasecmp(value, domain) == 0 && serves == 0) serves = 1;
                if (strcasecmp(name, "sAMAccountName") == 0) snprintf(sam, sizeof sam, "%s", value);
                if (strcasecmp(name, "objectSid") == 0) snprintf(found, sizeof found, "%s", value);
            }
            if (pass == 1 && found[0]
                && ((serves == 1 && strcasecmp(kind, "LDAP") == 0 && strcasecmp(sam, user) == 0)
                    || (serves == 2 && strcasecmp(kind, "WinNT") == 0 && strcasecmp(arg, user) == 0))) {
                snprintf(sid, size, "%s", found);
                found_ok = 1;
            }
        }
        fclose(f);
        if (!serves) break;
    }
    return found_ok;
}

static int find_sid(const char *account, char *domain, size_t domain_size, char *sid, size_t sid_size)
{
    const char *slash = strchr(account, '\\'), *user = slash ? slash + 1 : account;
    const char *folder = getenv("STANDIN_HOSTS");
    snprintf(domain, domain_size, "%.*s", slash ? (int)(slash - account) : 0, account);
    DIR *dir = folder && *user ? opendir(folder) : NULL;
    struct dirent *entry;
    int found = 0;
    while (dir && !found && (entry = readdir(dir))) {
        size_t n = strlen(entry->d_name);
        if (n < 5 || strcasecmp(entry->d_name + n - 4, ".txt") != 0) continue;
        char path[4096], host[256];
        snprintf(path, sizeof path, "%s/%s", folder, entry->d_name);
        snprintf(host, sizeof host, "%.*s", (int)(n - 4), entry->d_name);
        found = find_in_file(path, host, domain, user, sid, sid_size);
    }
    if (dir) closedir(dir);
    return found;
}

int LookupAccountName(const char *system_name, const char *account, void *sid, int *sid_size, char *domain, int *domain_size, int *use)
{
    char found_sid[512], found_domain[256];
    (void)system_name;
    if (!find_sid(account ? account : "", found_domain, sizeof found_domain, found_sid, sizeof found_sid)) {
        errno = ERROR_NONE_MAPPED;
        return 0;
    }
    int need_sid = (int)strlen(found_sid) + 1, need_domain = (int)strlen(found_domain) + 1;
    if (!sid || *sid_size < need_sid || !domain || *domain_size < need_domain) {
        *sid_size = need_sid;
        *domain_size = need_domain;
        errno = ERROR_INSUFFICIENT_BUFFER;
        return 0;
    }
    strcpy((char *)sid, found_sid);
    strcpy(domain, found_domain);
    *use = 1; /* SidTypeUser */
    return 1;
}

int ConvertSidToStringSid(const void *sid, char **string_sid)
{
    *string_sid = strdup((const char *)sid);
    return *string_sid != NULL;
}
