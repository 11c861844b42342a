/* The product's JPEG 2000 library ("Mirilix JPX Library.dll") as the engine's JPX decode stream
 * calls it (JPXAPI, FilterJPX2.JPXDecodeStream): the JP2_Decompress_* entry points over
 * openjpeg. The whole image is decoded when the session starts; JP2_Decompress_Image then hands
 * it to the output callback row by row, each row one component after another. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <openjpeg.h>

/* JP2_Error values the engine knows. */
enum
{
    JP2_OK = 0,
    JP2_Failure_Malloc = -1,
    JP2_Failure_Read = -2,
    JP2_Invalid_Handle = -4,
    JP2_Invalid_Pointer = -5,
    JP2_Invalid_Property_Key = -9,
    JP2_Invalid_Stream = -19
};

/* JP2_Property_Tag values the engine asks for or sets. */
enum
{
    JP2_Prop_Width = 1,
    JP2_Prop_Height = 2,
    JP2_Prop_Components = 3,
    JP2_Prop_Bits_Per_Sample = 4,
    JP2_Prop_Tile_Height = 7,
    JP2_Prop_Extern_Colorspace = 20,
    JP2_Prop_Output_Function = 50,
    JP2_Prop_Output_Parameter = 51
};

typedef uint32_t (*JP2_Read_Func)(unsigned char *pucData, uint32_t ulPos, uint32_t ulSize, intptr_t lReadParam);
typedef int (*JP2_Output_Func)(unsigned char *pucData, int16_t sComponent, uint32_t ulRow, uint32_t ulStart, uint32_t ulNum, intptr_t lOutputParam);

typedef struct
{
    unsigned char *data;
    size_t size;
    size_t position;
} Input;

typedef struct
{
    opj_image_t *image;
    JP2_Output_Func output;
    intptr_t outputParam;
} Session;

static OPJ_SIZE_T ReadInput(void *buffer, OPJ_SIZE_T size, void *user)
{
    Input *input = (Input *)user;
    size_t left = input->size - input->position;
    if (left == 0)
        return (OPJ_SIZE_T)-1;
    if (size > left)
        size = left;
    memcpy(buffer, input->data + input->position, size);
    input->position += size;
    return size;
}

static OPJ_OFF_T SkipInput(OPJ_OFF_T count, void *user)
{
    Input *input = (Input *)user;
    size_t left = input->size - input->position;
    if (count < 0 || (size_t)count > left)
        count = (OPJ_OFF_T)left;
    input->position += (size_t)count;
    return count;
}

static OPJ_BOOL SeekInput(OPJ_OFF_T position, void *user)
{
    Input *input = (Input *)user;
    if (position < 0 || (size_t)position > input->size)
        return OPJ_FALSE;
    input->position = (size_t)position;
    return OPJ_TRUE;
}

/* Reads the whole coded stream through the caller's read callback. */
static int ReadAll(JP2_Read_Func read, intptr_t readParam, Input *input)
{
    size_t capacity = 65536;
    input->data = (unsigned char *)malloc(capacity);
    input->size = 0;
    input->position = 0;
    for (;;)
    {
        uint32_t got;
        if (input->data == NULL)
            return JP2_Failure_Malloc;
        got = read(input->data + input->size, (uint32_t)input->size, (uint32_t)(capacity - input->size), readParam);
        input->size += got;
        if (input->size < capacity)
            return input->size > 0 ? JP2_OK : JP2_Failure_Read;
        capacity *= 2;
        input->data = (unsigned char *)realloc(input->data, capacity);
    }
}

/* Decodes the stream (a JP2 file or a bare codestream) into an image, 0 when it cannot. */
static opj_image_t *DecodeInput(Input *input)
{
    static const unsigned char codestream[] = { 0xFF, 0x4F, 0xFF, 0x51 };
    opj_dparameters_t parameters;
    opj_codec_t *codec;
    opj_stream_t *stream;
    opj_image_t *image = NULL;
    int ok;

    codec = opj_create_decompress(input->size >= 4 && memcmp(input->data, codestream, 4) == 0 ? OPJ_CODEC_J2K : OPJ_CODEC_JP2);
    opj_set_default_decoder_parameters(&parameters);
    stream = opj_stream_default_create(OPJ_TRUE);
    opj_stream_set_user_data(stream, input, NULL);
    opj_stream_set_user_data_length(stream, input->size);
    opj_stream_set_read_function(stream, ReadInput);
    opj_stream_set_skip_function(stream, SkipInput);
    opj_stream_set_seek_function(stream, SeekInput);

    ok = opj_setup_decoder(codec, &parameters)
        && opj_read_header(stream, codec, &image)
        && opj_decode(codec, stream, image)
        && opj_end_decompress(codec, stream);
    opj_stream_destroy(stream);
    opj_destroy_codec(codec);
    if (!ok || image == NULL || image->numcomps == 0 || image->comps[0].data == NULL)
    {
        opj_image_destroy(image);
        return NULL;
    }
    return image;
}

/* Starts a session: reads and decodes the whole stream. The memory callbacks are not needed. */
int JP2_Decompress_Start(void **pHandle, void *refMallocFunc, intptr_t lMallocParam, void *refFreeFunc, intptr_t lFreeParam, JP2_Read_Func refReadFunc, intptr_t lReadParam)
{
    Input input;
    Session *session;
    int error;

    (void)refMallocFunc; (void)lMallocParam; (void)refFreeFunc; (void)lFreeParam;
    if (pHandle == NULL || refReadFunc == NULL)
        return JP2_Invalid_Pointer;
    *pHandle = NULL;
    error = ReadAll(refReadFunc, lReadParam, &input);
    if (error != JP2_OK)
    {
        free(input.data);
        return error;
    }
    session = (Session *)calloc(1, sizeof(Session));
    if (session == NULL)
    {
        free(input.data);
        return JP2_Failure_Malloc;
    }
    session->image = DecodeInput(&input);
    free(input.data);
    *pHandle = session;
    return session->image != NULL ? JP2_OK : JP2_Invalid_Stream;
}

/* Image properties of the decoded image (components are reported after any palette is applied,
 * so no palette colour space is reported). */
int JP2_Decompress_GetProp(void *pHandle, int prop, intptr_t *pulValue, int32_t lTile, int16_t sComponent)
{
    Session *session = (Session *)pHandle;
    opj_image_t *image;

    (void)lTile; (void)sComponent;
    if (session == NULL || session->image == NULL)
        return JP2_Invalid_Handle;
    if (pulValue == NULL)
        return JP2_Invalid_Pointer;
    image = session->image;
    switch (prop)
    {
    case JP2_Prop_Width:
        *pulValue = (intptr_t)(image->x1 - image->x0);
        return JP2_OK;
    case JP2_Prop_Height:
    case JP2_Prop_Tile_Height:
        *pulValue = (intptr_t)(image->y1 - image->y0);
        return JP2_OK;
    case JP2_Prop_Components:
        *pulValue = (intptr_t)image->numcomps;
        return JP2_OK;
    case JP2_Prop_Bits_Per_Sample:
        *pulValue = (intptr_t)image->comps[0].prec;
        return JP2_OK;
    case JP2_Prop_Extern_Colorspace:
        *pulValue = image->numcomps >= 4 ? 50 : image->numcomps >= 3 ? 20 : 10;
        return JP2_OK;
    }
    return JP2_Invalid_Property_Key;
}

int JP2_Decompress_SetProp(void *pHandle, int prop, intptr_t value)
{
    Session *session = (Session *)pHandle;

    if (session == NULL)
        return JP2_Invalid_Handle;
    switch (prop)
    {
    case JP2_Prop_Output_Function:
        session->output = (JP2_Output_Func)value;
        return JP2_OK;
    case JP2_Prop_Output_Parameter:
        session->outputParam = value;
        return JP2_OK;
    }
    return JP2_Invalid_Property_Key;
}

/* Hands each row of each component to the output callback: one byte a sample up to 8 bits, two
 * (high byte first) above; signed samples are shifted to unsigned. */
int JP2_Decompress_Image(void *pHandle)
{
    Session *session = (Session *)pHandle;
    opj_image_t *image;
    unsigned char *row;
    uint32_t width, height, x, y, c;
    int error = JP2_OK;

    if (session == NULL || session->image == NULL || session->output == NULL)
        return JP2_Invalid_Handle;
    image = session->image;
    width = image->x1 - image->x0;
    height = image->y1 - image->y0;
    row = (unsigned char *)malloc((size_t)width * 2);
    if (row == NULL)
        return JP2_Failure_Malloc;
    for (y = 0; y < height && error == JP2_OK; y++)
    {
        for (c = 0; c < image->numcomps && error == JP2_OK; c++)
        {
            opj_image_comp_t *comp = &image->comps[c];
            uint32_t dx = comp->dx ? comp->dx : 1, dy = comp->dy ? comp->dy : 1;
            int32_t offset = comp->sgnd ? 1 << (comp->prec - 1) : 0;
            const OPJ_INT32 *line = comp->data + (size_t)(y / dy < comp->h ? y / dy : comp->h - 1) * comp->w;
            int wide = image->comps[0].prec > 8;
            for (x = 0; x < width; x++)
            {
                int32_t value = line[x / dx < comp->w ? x / dx : comp->w - 1] + offset;
                if (wide)
                {
                    row[2 * x] = (unsigned char)(value >> 8);
                    row[2 * x + 1] = (unsigned char)value;
                }
                else
                    row[x] = (unsigned char)value;
            }
            error = session->output(row, (int16_t)c, y, 0, width, session->outputParam);
        }
    }
    free(row);
    return error;
}

int JP2_Decompress_End(void *pHandle)
{
    Session *session = (Session *)pHandle;

    if (session == NULL)
        return JP2_Invalid_Handle;
    opj_image_destroy(session->image);
    free(session);
    return JP2_OK;
}
