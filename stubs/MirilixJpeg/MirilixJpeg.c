/* The product's JPEG library ("Mirilix Jpeg Library.dll") as the engine's DCT decode stream calls
 * it (AFilterDCT, DCTDecodeStream): a row-by-row JPEG decoder over libjpeg. */
#include <setjmp.h>
#include <stdio.h>
#include <stdlib.h>
#include <jpeglib.h>

typedef struct
{
    struct jpeg_error_mgr pub;
    jmp_buf jump;
} DecodeError;

typedef struct
{
    struct jpeg_decompress_struct info;
    DecodeError error;
} DecodeContext;

/* A fatal decode error returns to the call that was decoding. */
static void OnError(j_common_ptr info)
{
    longjmp(((DecodeError *)info->err)->jump, 1);
}

/* Warnings (a stream cut short, a damaged marker) are not printed. */
static void OnMessage(j_common_ptr info)
{
    (void)info;
}

/* Reads the header of the JPEG at inputBuffer + inputBufferOffset and starts decoding it. The
 * rows come out as width * components bytes (YCbCr already turned into RGB); the input buffer
 * must stay until EndDecodeJpeg. Returns 0 when the data is no JPEG the decoder can read. */
void *BeginDecodeJpeg(unsigned char *inputBuffer, int inputBufferSize, int inputBufferOffset, int *rowSize, int *rowCount)
{
    DecodeContext *context;

    if (inputBuffer == NULL || inputBufferOffset < 0 || inputBufferOffset >= inputBufferSize)
        return NULL;
    context = (DecodeContext *)calloc(1, sizeof(DecodeContext));
    if (context == NULL)
        return NULL;

    context->info.err = jpeg_std_error(&context->error.pub);
    context->error.pub.error_exit = OnError;
    context->error.pub.output_message = OnMessage;
    if (setjmp(context->error.jump))
    {
        jpeg_destroy_decompress(&context->info);
        free(context);
        return NULL;
    }
    jpeg_create_decompress(&context->info);
    jpeg_mem_src(&context->info, inputBuffer + inputBufferOffset, (unsigned long)(inputBufferSize - inputBufferOffset));
    jpeg_read_header(&context->info, TRUE);
    jpeg_start_decompress(&context->info);

    *rowSize = (int)(context->info.output_width * context->info.output_components);
    *rowCount = (int)context->info.output_height;
    return context;
}

/* Decodes the next row into rowBuffer (rowSize bytes). Returns 0, or -1 on a decode error or
 * when every row was read. */
int DecodeRow(void *context, unsigned char *rowBuffer)
{
    DecodeContext *decode = (DecodeContext *)context;
    JSAMPROW row = rowBuffer;

    if (decode == NULL || decode->info.output_scanline >= decode->info.output_height)
        return -1;
    if (setjmp(decode->error.jump))
        return -1;
    return jpeg_read_scanlines(&decode->info, &row, 1) == 1 ? 0 : -1;
}

/* Frees the decoder context. */
int EndDecodeJpeg(void *context)
{
    DecodeContext *decode = (DecodeContext *)context;

    if (decode == NULL)
        return -1;
    jpeg_destroy_decompress(&decode->info);
    free(decode);
    return 0;
}
