/* Stand-in for Windows' user32.dll: the one window of this process (the hall).
   It keeps the window's title and show state and prints each change on stdout, so a person at the
   terminal and the tests see what the hall did to its window. */
#include <stdio.h>
#include <string.h>
#include <unistd.h>
#include <stdint.h>

typedef struct { int x, y; } POINT;
typedef int (*WNDENUMPROC)(void *hwnd, uint32_t lParam);

#define HALL_WINDOW ((void *)0x1000)
static char title[512];
static int showState = 1;

static void report(const char *what)
{
    char line[700];
    int n = snprintf(line, sizeof line, "window: %s (title \"%s\")\n", what, title);
    write(1, line, n);
}

int GetCursorPos(POINT *p) { p->x = 640; p->y = 360; return 1; }
int ClientToScreen(void *hwnd, POINT *p) { p->x += 100; p->y += 50; return 1; }
void *GetForegroundWindow(void) { return HALL_WINDOW; }
void *FindWindow(const char *cls, const char *name) { return name && strcmp(name, title) == 0 ? HALL_WINDOW : 0; }
int IsWindow(void *hwnd) { return hwnd == HALL_WINDOW; }
void *GetParent(void *hwnd) { return 0; }
uint32_t GetWindowThreadProcessId(void *hwnd, uint32_t *pid) { if (pid) *pid = (uint32_t)getpid(); return (uint32_t)getpid(); }
int EnumWindows(WNDENUMPROC proc, uint32_t lParam) { return proc(HALL_WINDOW, lParam); }

int SetWindowText(void *hwnd, const char *text)
{
    if (hwnd != HALL_WINDOW) return 0;
    snprintf(title, sizeof title, "%s", text ? text : "");
    report("title set");
    return 1;
}

int ShowWindow(void *hwnd, int cmd)
{
    int was = showState;
    if (hwnd != HALL_WINDOW) return 0;
    showState = cmd;
    report(cmd == 2 || cmd == 6 || cmd == 7 ? "minimized" : cmd == 0 ? "hidden" : cmd == 3 ? "maximized" : "restored");
    return was != 0;
}

int ShowWindowAsync(void *hwnd, int cmd) { return ShowWindow(hwnd, cmd); }
int SetForegroundWindow(void *hwnd) { if (hwnd != HALL_WINDOW) return 0; report("brought to front"); return 1; }
int BringWindowToTop(void *hwnd) { return SetForegroundWindow(hwnd); }
