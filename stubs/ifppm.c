/*
 * Stand-in for a Susie 00IN image plug-in (ifppm.spi, a shared library under the .spi name): it decodes
 * binary PPM (P6, maxval 255) from memory or from a file into a BITMAPINFOHEADER and bottom-up 24-bit
 * rows, in malloc'ed blocks that the kernel32 stand-in's LocalLock/LocalFree handle.
 * Only the exports mySusieIF calls: GetPluginInfo, IsSupported, GetPicture.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#pragma pack(push, 1)
typedef struct {
	uint32_t biSize;
	int32_t biWidth;
	int32_t biHeight;
	uint16_t biPlanes;
	uint16_t biBitCount;
	uint32_t biCompression;
	uint32_t biSizeImage;
	int32_t biXPelsPerMeter;
	int32_t biYPelsPerMeter;
	uint32_t biClrUsed;
	uint32_t biClrImportant;
} BITMAPINFOHEADER;
#pragma pack(pop)

enum { SPI_ALL_RIGHT = 0, SPI_UNKNOWN_FORMAT = 2, SPI_OUT_OF_ORDER = 3, SPI_NO_MEMORY = 4, SPI_FILE_READ_ERROR = 6 };

static const char *info[] = { "00IN", "PPM (P6) plug-in, ComicBrowser stand-in", "*.ppm", "PPM file" };

int GetPluginInfo(int infono, char *buf, int buflen)
{
	if (infono < 0 || infono >= 4 || buflen <= 0)
		return 0;
	strncpy(buf, info[infono], buflen - 1);
	buf[buflen - 1] = '\0';
	return (int)strlen(buf);
}

int IsSupported(const char *filename, const unsigned char *head)
{
	return head != NULL && head[0] == 'P' && head[1] == '6';
}

/* the next number of the header, after blanks and comments */
static long header_number(const unsigned char *data, long size, long *pos)
{
	long value = -1;
	while (*pos < size && (data[*pos] == ' ' || data[*pos] == '\t' || data[*pos] == '\r' || data[*pos] == '\n' || data[*pos] == '#')) {
		if (data[*pos] == '#')
			while (*pos < size && data[*pos] != '\n')
				(*pos)++;
		else
			(*pos)++;
	}
	while (*pos < size && data[*pos] >= '0' && data[*pos] <= '9')
		value = (value < 0 ? 0 : value * 10) + (data[(*pos)++] - '0');
	return value;
}

static int decode(const unsigned char *data, long size, void **pHBInfo, void **pHBm)
{
	long pos = 2, width, height, maxval, stride, x, y;
	BITMAPINFOHEADER *bih;
	unsigned char *bits;
	if (size < 2 || data[0] != 'P' || data[1] != '6')
		return SPI_UNKNOWN_FORMAT;
	width = header_number(data, size, &pos);
	height = header_number(data, size, &pos);
	maxval = header_number(data, size, &pos);
	pos++; /* the single blank before the pixels */
	if (width <= 0 || height <= 0 || maxval != 255)
		return SPI_UNKNOWN_FORMAT;
	if (size - pos < width * height * 3)
		return SPI_OUT_OF_ORDER;
	stride = (width * 3 + 3) / 4 * 4;
	bih = calloc(1, sizeof(BITMAPINFOHEADER));
	bits = calloc(1, stride * height);
	if (bih == NULL || bits == NULL) {
		free(bih);
		free(bits);
		return SPI_NO_MEMORY;
	}
	bih->biSize = sizeof(BITMAPINFOHEADER);
	bih->biWidth = (int32_t)width;
	bih->biHeight = (int32_t)height;
	bih->biPlanes = 1;
	bih->biBitCount = 24;
	bih->biSizeImage = (uint32_t)(stride * height);
	for (y = 0; y < height; y++) {
		const unsigned char *src = data + pos + y * width * 3;
		unsigned char *dst = bits + (height - 1 - y) * stride;
		for (x = 0; x < width; x++) {
			dst[x * 3] = src[x * 3 + 2];
			dst[x * 3 + 1] = src[x * 3 + 1];
			dst[x * 3 + 2] = src[x * 3];
		}
	}
	*pHBInfo = bih;
	*pHBm = bits;
	return SPI_ALL_RIGHT;
}

/* flag & 7: 0 = buf names a file and len is the offset in it, 1 = buf holds len bytes */
int GetPicture(const char *buf, int32_t len, uint32_t flag, void **pHBInfo, void **pHBm, void *progress, int32_t lData)
{
	FILE *file;
	unsigned char *data;
	long size;
	int result;
	if ((flag & 7) == 1)
		return decode((const unsigned char *)buf, len, pHBInfo, pHBm);
	file = fopen(buf, "rb");
	if (file == NULL)
		return SPI_FILE_READ_ERROR;
	fseek(file, 0, SEEK_END);
	size = ftell(file) - len;
	fseek(file, len, SEEK_SET);
	data = size > 0 ? malloc(size) : NULL;
	if (data == NULL || fread(data, 1, size, file) != (size_t)size) {
		fclose(file);
		free(data);
		return SPI_FILE_READ_ERROR;
	}
	fclose(file);
	result = decode(data, size, pHBInfo, pHBm);
	free(data);
	return result;
}
