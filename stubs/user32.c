/* Stand-in for Windows' user32.dll, which Mono does not have: the three functions the IDE calls
   by DllImport. Each window's values are kept per handle and index, so GetWindowLong returns
   what SetWindowLong set; LockWindowUpdate always succeeds. Mapped by CSharpStudio.exe.config. */
#include <stdlib.h>

struct window_long
{
	void *hwnd;
	int index;
	int value;
	struct window_long *next;
};

static struct window_long *window_longs = NULL;

static struct window_long *find_window_long(void *hwnd, int index, int create)
{
	struct window_long *entry;

	for (entry = window_longs; entry != NULL; entry = entry->next)
	{
		if (entry->hwnd == hwnd && entry->index == index)
			return entry;
	}
	if (!create)
		return NULL;

	entry = calloc(1, sizeof(struct window_long));
	entry->hwnd = hwnd;
	entry->index = index;
	entry->next = window_longs;
	window_longs = entry;
	return entry;
}

int GetWindowLong(void *hwnd, int index)
{
	struct window_long *entry = find_window_long(hwnd, index, 0);

	return entry != NULL ? entry->value : 0;
}

/* returns the value it replaces, as the real one does */
int SetWindowLong(void *hwnd, int index, int value)
{
	struct window_long *entry = find_window_long(hwnd, index, 1);
	int previous = entry->value;

	entry->value = value;
	return previous;
}

int LockWindowUpdate(void *hwnd)
{
	return 1;
}
