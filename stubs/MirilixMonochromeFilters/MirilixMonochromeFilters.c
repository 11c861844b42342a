/* The product's monochrome filter library as the engine's filters call it. The JBIG2 half
 * (MonochromeFiltersAPI.JBig2, JBig2.GlobalContext, JBig2.Image, for the JBIG2Decode filter):
 * embedded JBIG2 pages and JBIG2Globals contexts decoded by jbig2dec. The CCITT half
 * (MonochromeFiltersAPI.Ccitt, for the CCITTFaxDecode filter): Group 3 and Group 4 fax data
 * decoded and Group 4 data encoded by libtiff's fax codec, through a one-strip TIFF in memory. */
#define _GNU_SOURCE
#include <stdarg.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <sys/mman.h>
#include <unistd.h>
#include <jbig2.h>
#include <tiffio.h>

/* MonochromeFiltersAPI.JBig2.Status */
enum
{
    STATUS_OK = 0,
    STATUS_IGNORED = 1,
    STATUS_FAILED = 2
};

/* MonochromeFiltersAPI.JBig2.ImageDimensions */
typedef struct
{
    uint32_t Width;
    uint32_t Height;
    uint32_t Stride;
} ImageDimensions;

/* Decode messages are not printed. */
static void OnMessage(void *data, const char *msg, Jbig2Severity severity, uint32_t seg_idx)
{
    (void)data; (void)msg; (void)severity; (void)seg_idx;
}

/* Reads the JBIG2Globals segments at pData + pPosition into a context for the pages that refer
 * to them. Such a stream holds no page, so success is STATUS_IGNORED. */
int CreateGlobalContext(const unsigned char *pData, int pPosition, int pCount, void **pContext)
{
    Jbig2Ctx *ctx;

    *pContext = NULL;
    ctx = jbig2_ctx_new(NULL, JBIG2_OPTIONS_EMBEDDED, NULL, OnMessage, NULL);
    if (ctx == NULL)
        return STATUS_FAILED;
    if (jbig2_data_in(ctx, pData + pPosition, (size_t)pCount) < 0)
    {
        jbig2_ctx_free(ctx);
        return STATUS_FAILED;
    }
    *pContext = jbig2_make_global_ctx(ctx);
    return STATUS_IGNORED;
}

void DeleteContext(void *pContext)
{
    jbig2_global_ctx_free((Jbig2GlobalCtx *)pContext);
}

/* Decodes the embedded page at pData + pPosition (with the globals context, when not 0) into 1
 * bpp rows of pDimensions->Stride bytes, a 1 bit black as JBIG2 codes it (the engine reverses the
 * image's decode for JBIG2). The rows are freed by DeleteImageData. */
int DecodeImage(const unsigned char *pData, int pPosition, int pCount, void *pGlobals, ImageDimensions *pDimensions, void **pImage)
{
    Jbig2Ctx *ctx;
    Jbig2Image *page;
    unsigned char *rows = NULL;
    size_t size;

    memset(pDimensions, 0, sizeof(*pDimensions));
    *pImage = NULL;
    ctx = jbig2_ctx_new(NULL, JBIG2_OPTIONS_EMBEDDED, (Jbig2GlobalCtx *)pGlobals, OnMessage, NULL);
    if (ctx == NULL)
        return STATUS_FAILED;
    if (jbig2_data_in(ctx, pData + pPosition, (size_t)pCount) >= 0)
    {
        jbig2_complete_page(ctx);
    }
    page = jbig2_page_out(ctx);
    if (page != NULL)
    {
        size = (size_t)page->stride * page->height;
        rows = (unsigned char *)malloc(size > 0 ? size : 1);
        if (rows != NULL)
        {
            memcpy(rows, page->data, size);
            pDimensions->Width = page->width;
            pDimensions->Height = page->height;
            pDimensions->Stride = page->stride;
        }
        jbig2_release_page(ctx, page);
    }
    jbig2_ctx_free(ctx);
    *pImage = rows;
    return rows != NULL ? STATUS_OK : STATUS_FAILED;
}

void DeleteImageData(void *pImage)
{
    free(pImage);
}

/* MonochromeFiltersAPI.DataHandler: receives pBuffer[pOffset .. pOffset + pCount). */
typedef void (*DataHandler)(const unsigned char *pBuffer, int pOffset, int pCount);

/* MonochromeFiltersAPI.Ccitt.Params (its bools are marshalled as 4-byte BOOLs) */
typedef struct
{
    int32_t K;
    int32_t EndOfLine;
    int32_t EncodedByteAlign;
    int32_t BlackIs1;
    int32_t Columns;
    int32_t Rows;
} Params;

/* libtiff's messages are not printed; each sets the int at data, when there is one. */
static int OnTiffMessage(TIFF *tif, void *data, const char *module, const char *fmt, va_list ap)
{
    (void)tif; (void)module; (void)fmt; (void)ap;
    if (data != NULL)
        *(int *)data = 1;
    return 1;
}

/* Opens a TIFF on the file descriptor pFile (closed with the TIFF); its messages set *pMessage. */
static TIFF *OpenTiff(int pFile, const char *pMode, int *pMessage)
{
    TIFFOpenOptions *options = TIFFOpenOptionsAlloc();
    TIFF *tif;

    TIFFOpenOptionsSetErrorHandlerExtR(options, OnTiffMessage, pMessage);
    TIFFOpenOptionsSetWarningHandlerExtR(options, OnTiffMessage, pMessage);
    tif = TIFFFdOpenExt(pFile, "ccitt", pMode, options);
    TIFFOpenOptionsFree(options);
    return tif;
}

/* Sets the tags of a one-strip bilevel TIFF of pColumns x pRows pixels (libtiff's fax codec
 * reads and writes a 1 bit black). */
static void SetBilevelTags(TIFF *tif, int pColumns, int pRows, int pCompression)
{
    TIFFSetField(tif, TIFFTAG_IMAGEWIDTH, pColumns);
    TIFFSetField(tif, TIFFTAG_IMAGELENGTH, pRows);
    TIFFSetField(tif, TIFFTAG_BITSPERSAMPLE, 1);
    TIFFSetField(tif, TIFFTAG_ROWSPERSTRIP, pRows);
    TIFFSetField(tif, TIFFTAG_PHOTOMETRIC, PHOTOMETRIC_MINISWHITE);
    TIFFSetField(tif, TIFFTAG_COMPRESSION, pCompression);
}

/* Decodes up to pRows rows of pColumns pixels from the fax data at pData + pPosition, as pParams
 * codes it: K < 0 Group 4; K >= 0 with EndOfLine Group 3 (2-D rows for K > 0, fill bits before
 * the EOLs for EncodedByteAlign); K >= 0 without EndOfLine 1-D rows without EOLs, each starting
 * a byte for EncodedByteAlign (libtiff reads 2-D rows only after EOLs). Each row is handed to pOutput as (pColumns + 7) / 8 bytes, a 1 bit
 * black for BlackIs1 and a 0 bit black otherwise, until the data ends: libtiff reports the row
 * that holds the end of the data, an EOFB or RTC, or a fault, and it is not handed out. */
static void Decode(const unsigned char *pData, int pPosition, int pCount, int pColumns, int pRows, Params pParams, DataHandler pOutput)
{
    int file = memfd_create("ccitt", 0);
    int group3 = pParams.K >= 0 && pParams.EndOfLine;
    int size = (pColumns + 7) / 8;
    int ended = 0;
    TIFF *tif = OpenTiff(dup(file), "w", NULL);
    unsigned char *row = (unsigned char *)malloc((size_t)size);
    int y;
    int i;

    SetBilevelTags(tif, pColumns, pRows, pParams.K < 0 ? COMPRESSION_CCITTFAX4 : group3 ? COMPRESSION_CCITTFAX3 : COMPRESSION_CCITTRLE);
    if (group3)
    {
        TIFFSetField(tif, TIFFTAG_GROUP3OPTIONS, (pParams.K > 0 ? GROUP3OPT_2DENCODING : 0) | (pParams.EncodedByteAlign ? GROUP3OPT_FILLBITS : 0));
    }
    TIFFWriteRawStrip(tif, 0, (void *)(pData + pPosition), pCount);
    TIFFClose(tif);
    lseek(file, 0, SEEK_SET);
    tif = OpenTiff(file, "r", &ended);
    if (pParams.K >= 0 && !group3)
    {
        TIFFSetField(tif, TIFFTAG_FAXMODE, FAXMODE_NORTC | FAXMODE_NOEOL | (pParams.EncodedByteAlign ? FAXMODE_BYTEALIGN : 0));
    }
    for (y = 0; y < pRows && TIFFReadScanline(tif, row, (uint32_t)y, 0) == 1 && !ended; y++)
    {
        for (i = 0; !pParams.BlackIs1 && i < size; i++)
        {
            row[i] = (unsigned char)~row[i];
        }
        pOutput(row, 0, size);
    }
    free(row);
    TIFFClose(tif);
}

/* MonochromeFiltersAPI.Ccitt.FaxDecode: exactly pRows rows (fewer when the data ends first). */
void FaxDecode(const unsigned char *pData, int pPosition, int pCount, int pColumns, int pRows, Params pParams, DataHandler pOutput)
{
    Decode(pData, pPosition, pCount, pColumns, pRows, pParams, pOutput);
}

/* MonochromeFiltersAPI.Ccitt.FaxDecodeBuffered: rows until the data ends, at most Rows when
 * given, else at most one a bit of data (a coded row takes at least one bit). */
void FaxDecodeBuffered(const unsigned char *pData, int pPosition, int pCount, int pColumns, Params pParams, DataHandler pOutput)
{
    Decode(pData, pPosition, pCount, pColumns, pParams.Rows > 0 ? pParams.Rows : pCount * 8, pParams, pOutput);
}

/* MonochromeFiltersAPI.Ccitt.FaxEncode: the 1 bpp bitmap (rows pStride bytes apart, a 0 bit
 * black, as a PDF image without BlackIs1 reads it) coded as Group 4 data (K -1), handed to
 * pOutput at once. */
void FaxEncode(const unsigned char *pBitmap, uint32_t pWidth, uint32_t pHeight, uint32_t pStride, DataHandler pOutput)
{
    int file = memfd_create("ccitt", 0);
    TIFF *tif = OpenTiff(dup(file), "w", NULL);
    unsigned char *row = (unsigned char *)malloc((pWidth + 7) / 8);
    unsigned char *data;
    tmsize_t size;
    uint32_t y;
    uint32_t i;

    SetBilevelTags(tif, (int)pWidth, (int)pHeight, COMPRESSION_CCITTFAX4);
    for (y = 0; y < pHeight; y++)
    {
        for (i = 0; i < (pWidth + 7) / 8; i++)
        {
            row[i] = (unsigned char)~pBitmap[(size_t)y * pStride + i];
        }
        TIFFWriteScanline(tif, row, y, 0);
    }
    free(row);
    TIFFClose(tif);
    lseek(file, 0, SEEK_SET);
    tif = OpenTiff(file, "r", NULL);
    size = TIFFRawStripSize(tif, 0);
    data = (unsigned char *)malloc((size_t)size);
    size = TIFFReadRawStrip(tif, 0, data, size);
    pOutput(data, 0, (int)size);
    free(data);
    TIFFClose(tif);
}
