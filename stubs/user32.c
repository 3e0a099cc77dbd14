/* Stand-in for Windows' user32.dll, which Linux lacks: the window calls that WELROFEN.Excel
   imports, keeping each window's style words in a small table. Built into libuser32.so, where
   Mono finds the user32.dll imports. */
#include <stdint.h>

#define GWL_STYLE (-16)
#define GWL_EXSTYLE (-20)
#define WS_OVERLAPPEDWINDOW 0x00CF0000
#define WS_EX_TOPMOST 0x8
#define HWND_TOPMOST (-1)
#define HWND_NOTOPMOST (-2)

static struct { intptr_t hwnd, style, exstyle; } windows[256];
static int count = 0;

/* The style words of a window, a new window starting as an overlapped one. */
static intptr_t *word(intptr_t hwnd, int index) {
	int n;
	for (n = 0; n < count && windows[n].hwnd != hwnd; n++)
		;
	if (n == count) {
		if (count == 256)
			return 0;
		windows[count].hwnd = hwnd;
		windows[count].style = WS_OVERLAPPEDWINDOW;
		windows[count++].exstyle = 0;
	}
	return index == GWL_STYLE ? &windows[n].style : index == GWL_EXSTYLE ? &windows[n].exstyle : 0;
}

intptr_t GetWindowLongPtr(intptr_t hwnd, int index) {
	intptr_t *w = word(hwnd, index);
	return w ? *w : 0;
}

intptr_t SetWindowLongPtr(intptr_t hwnd, int index, intptr_t value) {
	intptr_t *w = word(hwnd, index), old;
	if (!w)
		return 0;
	old = *w;
	*w = value;
	return old;
}

int32_t GetWindowLong(intptr_t hwnd, int index) {
	return (int32_t)GetWindowLongPtr(hwnd, index);
}

int32_t SetWindowLong(intptr_t hwnd, int index, int32_t value) {
	return (int32_t)SetWindowLongPtr(hwnd, index, value);
}

int SetWindowPos(intptr_t hwnd, intptr_t after, int x, int y, int cx, int cy, int flags) {
	intptr_t *w = word(hwnd, GWL_EXSTYLE);
	if (!w)
		return 0;
	if (after == HWND_TOPMOST)
		*w |= WS_EX_TOPMOST;
	else if (after == HWND_NOTOPMOST)
		*w &= ~WS_EX_TOPMOST;
	return 1;
}

/* The stand-in Excel runs inside the caller's process, so no window has a process of its own. */
uint32_t GetWindowThreadProcessId(intptr_t hwnd, uint32_t *process) {
	if (process)
		*process = 0;
	return 0;
}
