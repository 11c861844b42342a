/* The JBIG2 half of the product's monochrome filter library as the engine's JBIG2Decode filter
 * calls it (MonochromeFiltersAPI.JBig2, JBig2.GlobalContext, JBig2.Image): embedded JBIG2 pages
 * and JBIG2Globals contexts decoded by jbig2dec. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <jbig2.h>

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
