/* Stand-in for the Windows user32.dll window functions the plug-in calls through P/Invoke
   (built as libuser32.so, which Mono loads for [DllImport("user32.dll")] on Linux).
   It keeps a table of window handles with their parent, z-order, show command and placement;
   the hook functions install nothing. */
#include <stdint.h>
#include <string.h>

typedef struct
{
    uint32_t length, flags, showCmd;
    int32_t ptMinPosition[2], ptMaxPosition[2];
    int32_t rcNormalPosition[4];
} WINDOWPLACEMENT;

typedef struct
{
    intptr_t hwnd, parent;
    unsigned long z;
    WINDOWPLACEMENT placement;
} Window;

#define MAX_WINDOWS 1024

static Window windows[MAX_WINDOWS];
static int count;
static unsigned long zCounter;
static intptr_t hookCounter;

/* Some callers pass handles as 32-bit int: compare the low 32 bits only. */
static int same(intptr_t a, intptr_t b)
{
    return (uint32_t)a == (uint32_t)b;
}

static Window *find(intptr_t hwnd)
{
    for (int i = 0; i < count; i++)
    {
        if (same(windows[i].hwnd, hwnd))
        {
            return &windows[i];
        }
    }
    return 0;
}

static Window *findOrAdd(intptr_t hwnd)
{
    Window *w = find(hwnd);
    if (w == 0 && hwnd != 0 && count < MAX_WINDOWS)
    {
        w = &windows[count++];
        memset(w, 0, sizeof(Window));
        w->hwnd = hwnd;
    }
    return w;
}

intptr_t SetParent(intptr_t child, intptr_t parent)
{
    Window *w = findOrAdd(child);
    if (w == 0)
    {
        return 0;
    }
    intptr_t previous = w->parent;
    w->parent = parent;
    w->z = ++zCounter;
    return previous;
}

intptr_t GetParent(intptr_t hwnd)
{
    Window *w = find(hwnd);
    return w != 0 ? w->parent : 0;
}

intptr_t GetTopWindow(intptr_t parent)
{
    Window *top = 0;
    for (int i = 0; i < count; i++)
    {
        if (same(windows[i].parent, parent) && (top == 0 || windows[i].z > top->z))
        {
            top = &windows[i];
        }
    }
    return top != 0 ? top->hwnd : 0;
}

int BringWindowToTop(intptr_t hwnd)
{
    Window *w = findOrAdd(hwnd);
    if (w == 0)
    {
        return 0;
    }
    w->z = ++zCounter;
    return 1;
}

int ShowWindow(intptr_t hwnd, int cmdShow)
{
    Window *w = findOrAdd(hwnd);
    if (w == 0)
    {
        return 0;
    }
    int wasVisible = w->placement.showCmd != 0;
    w->placement.showCmd = (uint32_t)cmdShow;
    return wasVisible;
}

int GetWindowPlacement(intptr_t hwnd, WINDOWPLACEMENT *placement)
{
    if (placement == 0)
    {
        return 0;
    }
    Window *w = find(hwnd);
    if (w != 0)
    {
        *placement = w->placement;
    }
    else
    {
        memset(placement, 0, sizeof(WINDOWPLACEMENT));
    }
    placement->length = sizeof(WINDOWPLACEMENT);
    return 1;
}

int SetWindowPlacement(intptr_t hwnd, const WINDOWPLACEMENT *placement)
{
    Window *w = findOrAdd(hwnd);
    if (w == 0 || placement == 0)
    {
        return 0;
    }
    w->placement = *placement;
    return 1;
}

intptr_t SetWindowsHookEx(int idHook, void *proc, intptr_t module, int threadId)
{
    return ++hookCounter;
}

int UnhookWindowsHookEx(intptr_t hook)
{
    return hook != 0;
}

int CallNextHookEx(intptr_t hook, int code, intptr_t wParam, intptr_t lParam)
{
    return 0;
}

void mouse_event(uint32_t flags, int dx, int dy, int data, int extraInfo)
{
}
