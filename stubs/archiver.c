/*
 * Stand-in for the Windows "common archiver" DLLs UNZIP32, UNLHA32, UNRAR32 and UNGCA32, which
 * myArchive calls. Built as libUNZIP32.so (and libUNLHA32.so, libUNRAR32.so,
 * libUNGCA32.so) beside ComicBrowser.exe. Only the functions myArchive calls, with its signatures and
 * INDIVIDUALINFO's layout; the work is done by Debian's libarchive, which reads zip, lzh and rar.
 * No served package decodes gca: UnGCAOpenArchive always fails, so a gca archive lists nothing.
 * ExtractMem's command line is the one myArchive writes: "archive" "member".
 */
#include <archive.h>
#include <archive_entry.h>
#include <fnmatch.h>
#include <stdio.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

typedef struct {
	uint32_t dwOriginalSize;
	uint32_t dwCompressedSize;
	uint32_t dwCRC;
	uint32_t uFlag;
	uint32_t uOSType;
	uint16_t wRatio;
	uint16_t wDate;
	uint16_t wTime;
	char szFileName[513];
	char dummy1[3];
	char szAttribute[8];
	char szMode[8];
} INDIVIDUALINFO;

typedef struct {
	char *path;
	char wild[513];
	struct archive *reader;
	char name[513];
	int64_t size;
} ARC;

static int cursorMode = 0;

static struct archive *open_reader(const char *path)
{
	struct archive *reader = archive_read_new();
	archive_read_support_format_zip(reader);
	archive_read_support_format_lha(reader);
	archive_read_support_format_rar(reader);
	archive_read_support_format_rar5(reader);
	archive_read_support_filter_all(reader);
	if (archive_read_open_filename(reader, path, 10240) != ARCHIVE_OK) {
		archive_read_free(reader);
		return NULL;
	}
	return reader;
}

/* the next file entry matching the wild card; -1 at the end or on a damaged archive */
static int next_entry(ARC *arc, INDIVIDUALINFO *info)
{
	struct archive_entry *entry;
	while (archive_read_next_header(arc->reader, &entry) == ARCHIVE_OK) {
		const char *name = archive_entry_pathname(entry);
		if (name == NULL || archive_entry_filetype(entry) != AE_IFREG)
			continue;
		if (strcmp(arc->wild, "*.*") != 0 && fnmatch(arc->wild, name, 0) != 0)
			continue;
		snprintf(arc->name, sizeof(arc->name), "%s", name);
		arc->size = archive_entry_size(entry);
		if (info != NULL) {
			memset(info, 0, sizeof(*info));
			info->dwOriginalSize = (uint32_t)arc->size;
			snprintf(info->szFileName, sizeof(info->szFileName), "%s", arc->name);
		}
		return 0;
	}
	return -1;
}

static void *open_archive(const char *path)
{
	ARC *arc;
	struct archive *reader = open_reader(path);
	if (reader == NULL)
		return NULL;
	arc = calloc(1, sizeof(ARC));
	arc->path = strdup(path);
	arc->reader = reader;
	return arc;
}

static int find_first(void *harc, const char *wild, INDIVIDUALINFO *info)
{
	ARC *arc = harc;
	if (arc == NULL)
		return -1;
	/* start again from the first entry */
	archive_read_free(arc->reader);
	arc->reader = open_reader(arc->path);
	if (arc->reader == NULL)
		return -1;
	strncpy(arc->wild, wild, sizeof(arc->wild) - 1);
	return next_entry(arc, info);
}

static int find_next(void *harc, INDIVIDUALINFO *info)
{
	ARC *arc = harc;
	if (arc == NULL || arc->reader == NULL)
		return -1;
	return next_entry(arc, info);
}

static int get_file_name(void *harc, char *buffer, int size)
{
	ARC *arc = harc;
	if (arc == NULL || size <= 0)
		return -1;
	strncpy(buffer, arc->name, size - 1);
	buffer[size - 1] = '\0';
	return 0;
}

static int get_original_size(void *harc)
{
	ARC *arc = harc;
	return arc == NULL ? -1 : (int)arc->size;
}

static int close_archive(void *harc)
{
	ARC *arc = harc;
	if (arc == NULL)
		return -1;
	if (arc->reader != NULL)
		archive_read_free(arc->reader);
	free(arc->path);
	free(arc);
	return 0;
}

/* the next "quoted" (or bare) word of the command line */
static const char *next_word(const char *line, char *word, size_t size)
{
	size_t n = 0;
	char end = ' ';
	while (*line == ' ')
		line++;
	if (*line == '"') {
		end = '"';
		line++;
	}
	while (*line && *line != end && n < size - 1)
		word[n++] = *line++;
	word[n] = '\0';
	return *line ? line + 1 : line;
}

static int extract_mem(const char *cmdLine, unsigned char *buffer, uint32_t size, uint32_t *writeSize)
{
	char path[4096], member[513];
	struct archive *reader;
	struct archive_entry *entry;
	int result = 0x8000 + 0x25; /* ERROR_NOT_FIND_ARC_FILE */
	next_word(next_word(cmdLine, path, sizeof(path)), member, sizeof(member));
	*writeSize = 0;
	reader = open_reader(path);
	if (reader == NULL)
		return 0x8000 + 0x0E; /* ERROR_ARC_FILE_OPEN */
	while (archive_read_next_header(reader, &entry) == ARCHIVE_OK) {
		const char *name = archive_entry_pathname(entry);
		if (name == NULL || strcmp(name, member) != 0)
			continue;
		while (*writeSize < size) {
			la_ssize_t n = archive_read_data(reader, buffer + *writeSize, size - *writeSize);
			if (n <= 0) {
				result = n < 0 ? 0x8000 + 0x12 : 0; /* ERROR_FILE_CRC */
				break;
			}
			*writeSize += (uint32_t)n;
		}
		if (*writeSize == size)
			result = 0;
		break;
	}
	archive_read_free(reader);
	return result;
}

#define ARCHIVER(Prefix, canOpen) \
	void *Prefix##OpenArchive(void *hwnd, const char *name, uint32_t mode) \
		{ return canOpen ? open_archive(name) : NULL; } \
	int Prefix##FindFirst(void *harc, const char *wild, INDIVIDUALINFO *info) \
		{ return find_first(harc, wild, info); } \
	int Prefix##FindNext(void *harc, INDIVIDUALINFO *info) { return find_next(harc, info); } \
	int Prefix##GetFileName(void *harc, char *buffer, int size) { return get_file_name(harc, buffer, size); } \
	int Prefix##GetOriginalSize(void *harc) { return get_original_size(harc); } \
	int Prefix##CloseArchive(void *harc) { return close_archive(harc); }

ARCHIVER(UnZip, 1)
ARCHIVER(Unlha, 1)
ARCHIVER(Unrar, 1)
ARCHIVER(UnGCA, 0)

int UnZipExtractMem(void *hwnd, const char *cmdLine, unsigned char *buffer, uint32_t size,
	int *time, void *attr, uint32_t *writeSize)
{
	return extract_mem(cmdLine, buffer, size, writeSize);
}

#define EXTRACT_MEM(Prefix, canOpen) \
	int Prefix##ExtractMem(void *hwnd, const char *cmdLine, unsigned char *buffer, uint32_t size, \
		void *attr, void *time, uint32_t *writeSize) \
		{ return canOpen ? extract_mem(cmdLine, buffer, size, writeSize) : 0x8000 + 0x0E; }

EXTRACT_MEM(Unlha, 1)
EXTRACT_MEM(Unrar, 1)
EXTRACT_MEM(UnGCA, 0)

#define CURSOR_MODE(Prefix) \
	int Prefix##GetCursorMode(void) { return cursorMode; } \
	int Prefix##SetCursorMode(int mode) { cursorMode = mode; return 1; }

CURSOR_MODE(Unlha)
CURSOR_MODE(Unrar)
