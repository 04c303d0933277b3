/* Stand-in for Windows' user32 under Mono: the two calls that NativeMethods declares, built as
 * libuser32.so beside KeyCab.exe. RegisterWindowMessage gives every process the same id for the
 * same name, in the registered range 0xC000-0xFFFF. PostMessage to HWND_BROADCAST reaches the
 * windows of Mono's X11 Windows Forms as the client message Mono uses for posted messages
 * (_SWF_PostMessageAtom: window, message, wParam, lParam). */
#include <X11/Xlib.h>
#include <stdint.h>

int RegisterWindowMessage(const char *name)
{
	uint32_t hash = 2166136261u;
	while (*name)
		hash = (hash ^ (unsigned char)*name++) * 16777619u;
	return 0xC000 + hash % 0x4000;
}

static void post(Display *display, Window window, Atom type, int msg, long wparam, long lparam, int tree)
{
	XEvent event = { 0 };
	event.xclient.type = ClientMessage;
	event.xclient.window = window;
	event.xclient.message_type = type;
	event.xclient.format = 32;
	event.xclient.data.l[0] = window;
	event.xclient.data.l[1] = msg;
	event.xclient.data.l[2] = wparam;
	event.xclient.data.l[3] = lparam;
	XSendEvent(display, window, False, NoEventMask, &event);

	Window root, parent, *children;
	unsigned int count;
	if (tree && XQueryTree(display, window, &root, &parent, &children, &count)) {
		for (unsigned int i = 0; i < count; i++)
			post(display, children[i], type, msg, wparam, lparam, tree);
		if (children)
			XFree(children);
	}
}

int PostMessage(intptr_t hwnd, int msg, intptr_t wparam, intptr_t lparam)
{
	Display *display = XOpenDisplay(NULL);
	if (!display)
		return 0;
	Atom type = XInternAtom(display, "_SWF_PostMessageAtom", False);
	if (hwnd == 0xffff)
		post(display, DefaultRootWindow(display), type, msg, wparam, lparam, 1);
	else
		post(display, (Window)hwnd, type, msg, wparam, lparam, 0);
	XCloseDisplay(display);
	return 1;
}
