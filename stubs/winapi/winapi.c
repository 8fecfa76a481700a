/*
 * Stand-in for the Windows libraries user32.dll, gdi32.dll, winmm.dll and shell32.dll
 * (only the entry points that DeskNotes.WinImports declares), for running DeskNotes
 * under Mono on Linux. Built into libuser32.so, libGdi32.so, libwinmm.so and libshell32.so.
 */
#include <stdio.h>
#include <stdint.h>
#include <stdlib.h>
#include <dlfcn.h>

/* GetSystemMetrics: the usual Windows values. */
int GetSystemMetrics(int index)
{
	switch (index) {
	case 4: return 23;		/* SM_CYCAPTION */
	case 5: return 1;		/* SM_CXBORDER */
	case 7: return 3;		/* SM_CXFIXEDFRAME */
	case 32: return 4;		/* SM_CXSIZEFRAME */
	case 45: return 2;		/* SM_CXEDGE */
	case 83: return 1;		/* SM_CXFOCUSBORDER */
	}
	return 0;
}

/* Window styles (GWL_STYLE) and extended styles (GWL_EXSTYLE), and the RichEdit paragraph
   numbering, kept per window handle. */
static struct window {
	void *handle;
	int style;
	int exStyle;
	uint16_t numbering;
	struct window *next;
} *windows;

static struct window *find(void *handle)
{
	struct window *w;
	for (w = windows; w != NULL; w = w->next)
		if (w->handle == handle)
			return w;
	w = calloc(1, sizeof *w);
	w->handle = handle;
	w->style = 0x00C40000;	/* a window not seen yet has WS_CAPTION | WS_THICKFRAME, as note windows are created */
	w->next = windows;
	windows = w;
	return w;
}

static int *field(void *handle, int index)
{
	struct window *w = find(handle);
	return index == -20 ? &w->exStyle : &w->style;	/* GWL_EXSTYLE : GWL_STYLE */
}

int GetWindowLong(void *hWnd, int index)
{
	return *field(hWnd, index);
}

/* Returns the previous value, as Windows does. */
int SetWindowLong(void *hWnd, int index, int newLong)
{
	int *f = field(hWnd, index);
	int old = *f;
	*f = newLong;
	return old;
}

/* Moves and sizes the window on the X display that Mono's Windows Forms draws on. The handle
   Mono hands out is its client window; the top-level window is that window's parent. libX11 is
   loaded when first needed, so the stand-in builds without its headers. */
int SetWindowPos(void *hWnd, void *hWndInsertAfter, int x, int y, int cx, int cy, int flags)
{
	static void *display;
	static int (*queryTree)(void *, unsigned long, unsigned long *, unsigned long *, unsigned long **, unsigned int *);
	static int (*moveResize)(void *, unsigned long, int, int, unsigned int, unsigned int);
	static int (*flush)(void *);
	static int (*xfree)(void *);
	static unsigned long (*internAtom)(void *, const char *, int);
	static int (*getProperty)(void *, unsigned long, unsigned long, long, long, int, unsigned long,
		unsigned long *, int *, unsigned long *, unsigned long *, long **);
	unsigned long root, parent, *children = NULL;
	unsigned int count;
	unsigned long type, n, after;
	int format;
	long *frame = NULL;

	if (display == NULL) {
		void *x11 = dlopen("libX11.so.6", RTLD_LAZY);
		void *(*openDisplay)(const char *);
		if (x11 == NULL)
			return 1;
		openDisplay = (void *(*)(const char *))dlsym(x11, "XOpenDisplay");
		queryTree = dlsym(x11, "XQueryTree");
		moveResize = dlsym(x11, "XMoveResizeWindow");
		flush = dlsym(x11, "XFlush");
		xfree = dlsym(x11, "XFree");
		internAtom = dlsym(x11, "XInternAtom");
		getProperty = dlsym(x11, "XGetWindowProperty");
		display = openDisplay(NULL);
		if (display == NULL)
			return 1;
	}
	if (cx <= 0 || cy <= 0 || !queryTree(display, (unsigned long)hWnd, &root, &parent, &children, &count))
		return 1;
	if (children != NULL)
		xfree(children);
	/* A window that a window manager frames (jwm): Mono's Bounds of it start at the frame's corner
	   and end at the bottom of the window inside, so the frame's sides and top come off the size. */
	if (getProperty(display, parent, internAtom(display, "_NET_FRAME_EXTENTS", 0), 0, 4, 0, 6 /* XA_CARDINAL */,
			&type, &format, &n, &after, &frame) == 0 && n == 4) {
		cx -= frame[0] + frame[1];
		cy -= frame[2];
	}
	if (frame != NULL)
		xfree(frame);
	moveResize(display, parent == root ? (unsigned long)hWnd : parent, x, y, cx, cy);
	flush(display);
	return 1;
}

int SetForegroundWindow(void *hWnd)
{
	return 1;
}

int MessageBeep(int type)
{
	return 1;
}

/* PARAFORMAT2 up to wNumbering, as the SDK lays it out. */
struct paraformat {
	uint32_t cbSize;
	uint32_t dwMask;
	uint16_t wNumbering;
};

#define EM_GETPARAFORMAT 0x043D
#define EM_SETPARAFORMAT 0x0447
#define PFM_NUMBERING 0x20

intptr_t SendMessage(void *hWnd, int msg, int wParam, struct paraformat *pf)
{
	struct window *w = find(hWnd);
	if (msg == EM_SETPARAFORMAT && (pf->dwMask & PFM_NUMBERING)) {
		w->numbering = pf->wNumbering;
		return 1;
	}
	if (msg == EM_GETPARAFORMAT) {
		pf->wNumbering = w->numbering;
		return 0;
	}
	return 0;
}

/* gdi32 */
int GetDeviceCaps(void *hdc, int index)
{
	return index == 88 ? 96 : 0;	/* LOGPIXELSX */
}

/* winmm: tells what it would play. */
int PlaySound(const char *sound, int64_t hmod, int64_t flags)
{
	fprintf(stderr, "PlaySound: %s\n", sound ? sound : "");
	fflush(stderr);
	return 1;
}

/* shell32: tells what it would open. Returns a value above 32, which means success. */
intptr_t ShellExecute(void *hWnd, const char *operation, const char *file, const char *parameters,
	const char *directory, int showCmd)
{
	fprintf(stderr, "ShellExecute: %s %s\n", operation ? operation : "", file ? file : "");
	fflush(stderr);
	return 42;
}
