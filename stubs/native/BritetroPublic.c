/* Stand-in for the maker's BritetroPublic.dll: the machine's disk id and network card address, read
   from Linux (/etc/machine-id and the first non-loopback interface in /sys/class/net), and bringing
   the hall window to the front through the user32 stand-in. */
#include <dirent.h>
#include <stdio.h>
#include <string.h>

int SetForegroundWindow(void *hwnd);

static int readLine(const char *path, unsigned char *out, int len)
{
    FILE *f = fopen(path, "r");
    if (!f || len <= 0) { if (f) fclose(f); return 0; }
    memset(out, 0, len);
    if (!fgets((char *)out, len, f)) out[0] = 0;
    fclose(f);
    out[strcspn((char *)out, "\r\n")] = 0;
    return out[0] != 0;
}

int public_GetDiskID(unsigned char *out, int len) { return readLine("/etc/machine-id", out, len); }

int public_innerGetMac(unsigned char *out, int len)
{
    DIR *dir = opendir("/sys/class/net");
    struct dirent *entry;
    char path[512];
    int found = 0;
    if (!dir) return 0;
    while (!found && (entry = readdir(dir)) != NULL)
    {
        if (entry->d_name[0] == '.' || strcmp(entry->d_name, "lo") == 0) continue;
        snprintf(path, sizeof path, "/sys/class/net/%s/address", entry->d_name);
        found = readLine(path, out, len);
    }
    closedir(dir);
    return found;
}

int SetMyForegroundWindow(void *hwnd) { return SetForegroundWindow(hwnd); }
