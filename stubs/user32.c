/*
 * Stand-in for the user32 functions myWallpaper and myTransparentDesktopIcon call (libuser32.so beside
 * ComicBrowser.exe). It models the Windows desktop plainly: the wallpaper path set through
 * SystemParametersInfo, and the desktop windows Progman > SHELLDLL_DefView > SysListView32, whose
 * list view keeps the text background colour sent to it.
 */
#include <stdint.h>
#include <stdio.h>
#include <string.h>

#define SPI_SETDESKWALLPAPER 20
#define LVM_SETTEXTBKCOLOR (0x1000 + 38)

enum { PROGMAN = 1, DEFVIEW = 2, LISTVIEW = 3 };

static char wallpaper[4096];
static uint32_t textBkColor = 0xFFFFFF;

int SystemParametersInfo(int action, int param, const char *value, int winIni)
{
	FILE *file;
	if (action != SPI_SETDESKWALLPAPER || value == NULL || (file = fopen(value, "rb")) == NULL)
		return 0;
	fclose(file);
	strncpy(wallpaper, value, sizeof(wallpaper) - 1);
	return 1;
}

intptr_t FindWindow(const char *className, const char *windowName)
{
	return className != NULL && strcmp(className, "Progman") == 0 ? PROGMAN : 0;
}

intptr_t FindWindowEx(intptr_t parent, intptr_t childAfter, const char *className, const char *windowName)
{
	if (className == NULL || childAfter != 0)
		return 0;
	if (parent == PROGMAN && strcmp(className, "SHELLDLL_DefView") == 0)
		return DEFVIEW;
	if (parent == DEFVIEW && strcmp(className, "SysListView32") == 0)
		return LISTVIEW;
	return 0;
}

intptr_t SendMessage(intptr_t window, int message, intptr_t wParam, intptr_t lParam)
{
	if (window != LISTVIEW || message != LVM_SETTEXTBKCOLOR)
		return 0;
	textBkColor = (uint32_t)lParam;
	return 1;
}

int InvalidateRect(intptr_t window, const void *rect, int erase)
{
	return window == PROGMAN || window == DEFVIEW || window == LISTVIEW;
}
