/* Stand-in for Windows' user32 hot key calls under Mono: keys are grabbed on the X
   display, and a press posts WM_HOTKEY the way Mono's Windows Forms posts messages. */
#include <X11/Xlib.h>
#include <pthread.h>
#include <poll.h>

#define WM_HOTKEY 0x0312
#define MAX_KEYS 64

struct hot_key { Window hwnd; int id, vk, keycode; unsigned fs, mask; };

static Display *dpy;
static struct hot_key keys[MAX_KEYS];
static int refused;

static int on_error(Display *d, XErrorEvent *e)
{
	refused = 1;
	return 0;
}

static void post(struct hot_key *k)
{
	XEvent e = { 0 };
	e.xclient.type = ClientMessage;
	e.xclient.window = k->hwnd;
	e.xclient.message_type = XInternAtom(dpy, "_SWF_PostMessageAtom", False);
	e.xclient.format = 32;
	e.xclient.data.l[0] = k->hwnd;
	e.xclient.data.l[1] = WM_HOTKEY;
	e.xclient.data.l[2] = k->id;
	e.xclient.data.l[3] = k->fs | k->vk << 16;
	XSendEvent(dpy, k->hwnd, False, 0, &e);
	XFlush(dpy);
}

static void *read_presses(void *unused)
{
	struct pollfd p = { ConnectionNumber(dpy), POLLIN };
	XEvent e;
	for(;;)
	{
		poll(&p, 1, 100);
		XLockDisplay(dpy);
		while(XPending(dpy))
		{
			XNextEvent(dpy, &e);
			for(int i = 0; e.type == KeyPress && i < MAX_KEYS; i++)
				if(keys[i].hwnd && keys[i].keycode == e.xkey.keycode
					&& keys[i].mask == (e.xkey.state & (ShiftMask | ControlMask | Mod1Mask | Mod4Mask)))
					post(&keys[i]);
		}
		XUnlockDisplay(dpy);
	}
	return 0;
}

int RegisterHotKey(Window hwnd, int id, unsigned fs, unsigned vk)
{
	pthread_t thread;
	if(!dpy)
	{
		XInitThreads();
		if(!(dpy = XOpenDisplay(0)))
			return 0;
		pthread_create(&thread, 0, read_presses, 0);
	}
	/* MOD_ALT, MOD_CONTROL, MOD_SHIFT, MOD_WIN; a letter's or digit's vk is its keysym */
	unsigned mask = (fs & 1 ? Mod1Mask : 0) | (fs & 2 ? ControlMask : 0) | (fs & 4 ? ShiftMask : 0) | (fs & 8 ? Mod4Mask : 0);
	int keycode = XKeysymToKeycode(dpy, vk), slot = MAX_KEYS, taken = 0;
	XLockDisplay(dpy);
	for(int i = MAX_KEYS - 1; i >= 0; i--)
		if(!keys[i].hwnd)
			slot = i;
		else
			taken |= keys[i].keycode == keycode && keys[i].mask == mask;
	refused = taken || slot == MAX_KEYS;
	if(!refused)
	{
		/* BadAccess where another program holds the key */
		int (*old)(Display *, XErrorEvent *) = XSetErrorHandler(on_error);
		XGrabKey(dpy, keycode, mask, DefaultRootWindow(dpy), False, GrabModeAsync, GrabModeAsync);
		XSync(dpy, False);
		XSetErrorHandler(old);
		if(!refused)
			keys[slot] = (struct hot_key){ hwnd, id, vk, keycode, fs, mask };
	}
	XUnlockDisplay(dpy);
	return !refused;
}

int UnregisterHotKey(Window hwnd, int id)
{
	for(int i = 0; dpy && i < MAX_KEYS; i++)
		if(keys[i].hwnd == hwnd && keys[i].id == id)
		{
			XLockDisplay(dpy);
			XUngrabKey(dpy, keys[i].keycode, keys[i].mask, DefaultRootWindow(dpy));
			XFlush(dpy);
			keys[i].hwnd = 0;
			XUnlockDisplay(dpy);
			return 1;
		}
	return 0;
}
