/*
 * Stand-in for Windows CE's coredll, the system library through which MwRadioButton draws its
 * focus outline. It has just the eight functions MwRadioButton calls: it hands out handles,
 * SelectObject returns the object it replaces, the rest return success. It draws nothing.
 * Built into libcoredll.so beside the test and example binaries, where Mono finds it.
 */
#include <stdint.h>

#define MAX_DCS 64

static intptr_t next_handle = 1;
static intptr_t dc_handles[MAX_DCS];
static intptr_t dc_objects[MAX_DCS];

static intptr_t new_handle(void)
{
	return next_handle++;
}

intptr_t GetCapture(void)
{
	static intptr_t window = 0;
	if (window == 0)
		window = new_handle();
	return window;
}

intptr_t GetDC(intptr_t hwnd)
{
	int i;
	for (i = 0; i < MAX_DCS; i++) {
		if (dc_handles[i] == 0) {
			dc_handles[i] = new_handle();
			dc_objects[i] = new_handle(); /* the DC's own pen */
			return dc_handles[i];
		}
	}
	return 0;
}

intptr_t ReleaseDC(intptr_t hwnd, intptr_t hdc)
{
	int i;
	for (i = 0; i < MAX_DCS; i++) {
		if (dc_handles[i] == hdc && hdc != 0) {
			dc_handles[i] = 0;
			return 1;
		}
	}
	return 0;
}

intptr_t CreatePen(int style, int width, int color)
{
	return new_handle();
}

intptr_t SetROP2(intptr_t hdc, int rop)
{
	return 13; /* the R2_COPYPEN it replaces */
}

int Polyline(intptr_t hdc, const int *points, int count)
{
	return 1;
}

intptr_t SelectObject(intptr_t hdc, intptr_t object)
{
	int i;
	intptr_t old;
	for (i = 0; i < MAX_DCS; i++) {
		if (dc_handles[i] == hdc && hdc != 0) {
			old = dc_objects[i];
			dc_objects[i] = object;
			return old;
		}
	}
	return 0;
}

intptr_t DeleteObject(intptr_t object)
{
	return 1;
}
