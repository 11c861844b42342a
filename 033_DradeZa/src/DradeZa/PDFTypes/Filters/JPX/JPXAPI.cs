using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace DradeZa.PDFTypes.Filters.JPX
{
    internal static class JPXAPI
    {
        public class JPXEncodeData
        { 
            private IntPtr m_handle;
            private List<object> m_CallbackList;

            internal JPXEncodeData(IntPtr pHandle) 
            {
                m_handle = pHandle;
                m_CallbackList = new List<object>();
            }

            public IntPtr Handle
            {
                get { return m_handle; }
            }

            internal void AddRef(object pCallback)
            {
                m_CallbackList.Add(pCallback);
            }

            public void Close()
            {
                // Reset call backs;
                m_CallbackList.Clear();
            }
        }

        public class JPXDecodeData
        {
            private IntPtr m_handle;
            private List<object> m_CallbackList;

            internal JPXDecodeData(IntPtr pHandle)
            {
                m_handle = pHandle;
                m_CallbackList = new List<object>();
            }

            public IntPtr Handle
            {
                get { return m_handle; }
            }

            internal void AddRef(object pCallback)
            {
                m_CallbackList.Add(pCallback);
            }

            public void Close()
            {
                // Reset call backs;
                m_CallbackList.Clear();
            }
        }


        public enum JP2_Colorspace
        {
            /// no gamma, grayscale
            cJP2_Colorspace_Gray = 10,
            /// indexed color
            cJP2_Colorspace_Palette_Gray = 11,

            /// no gamma, sRGB
            cJP2_Colorspace_RGBa = 20,
            /// indexed color
            cJP2_Colorspace_Palette_RGBa = 21,

            /// no gamma, sYCC
            cJP2_Colorspace_RGB_YCCa = 30,
            /// indexed color
            cJP2_Colorspace_Palette_YCCa = 31,

            /// ICC profile
            cJP2_Colorspace_ICCa = 40,
            /// indexed color with ICC profile
            cJP2_Colorspace_Palette_ICCa = 41,

            /// C, M, Y, K, no gamma
            cJP2_Colorspace_CMYKa = 50,
            /// indexed color with C, M, Y, K
            cJP2_Colorspace_Palette_CMYKa = 51,

            cJP2_Colorspace_CIE_LABa = 60,
            cJP2_Colorspace_Palette_LABa = 61
        };

        public enum JP2_Error
        {
            cJP2_Error_OK = 0,
            cJP2_Error_Failure_Malloc = -1,
            cJP2_Error_Failure_Read = -2,
            cJP2_Error_Failure_Write = -3,
            cJP2_Error_Invalid_Handle = -4,
            cJP2_Error_Invalid_Pointer = -5,
            cJP2_Error_Invalid_Number_Of_Components = -6,
            cJP2_Error_Invalid_Component_Index = -7,
            cJP2_Error_Invalid_Property_Value = -8,
            cJP2_Error_Invalid_Property_Key = -9,
            cJP2_Error_Invalid_Width = -10,
            cJP2_Error_Invalid_Height = -11,
            cJP2_Error_Invalid_Bits_Per_Sample = -12,
            cJP2_Error_Invalid_Tile_Arrangement = -13,
            cJP2_Error_Invalid_Colorspace = -14,
            cJP2_Error_Invalid_Component_Dimensions = -15,
            cJP2_Error_Invalid_Tile_Index = -16,
            cJP2_Error_Invalid_Resolution_Level = -17,
            cJP2_Error_Invalid_Wavelet_Filter_Combination = -18,
            cJP2_Error_Invalid_Stream = -19,
            cJP2_Error_Single_Value_For_All_Components = -20,
            cJP2_Error_Single_Value_For_All_Tiles = -21,
            cJP2_Error_Read_Only_Property = -22,
            cJP2_Error_Set_Only_Property = -23,
            cJP2_Error_Quality_Compression_Mode = -24,
            cJP2_Error_Decompression_Only_Property = -25,
            cJP2_Error_Compression_Only_Property = -26,
            cJP2_Error_Bits_Per_Sample_Too_High = -27,
            cJP2_Error_Input_Callback_Undefined = -28,
            cJP2_Error_Write_Callback_Undefined = -29,
            cJP2_Error_Read_Callback_Undefined = -30,
            cJP2_Error_Cannot_Find_Suitable_Grid = -31,
            cJP2_Error_Byte_Compression_Mode = -32,
            cJP2_Error_Requested_File_Size_Too_Small = -33,
            cJP2_Error_Invalid_Sample_Rate = -34,
            cJP2_Error_Not_Yet_Supported = -35,
            cJP2_Error_Trial_Time_Expired = -36,
            cJP2_Error_Invalid_Quantization_Filter_Pair = -37,
            cJP2_Error_Invalid_Precinct_Dimensions = -38,
            cJP2_Error_ROI_Shift_Failed = -39,
            cJP2_Error_Scale_Factor_Is_Too_Large = -40,
            cJP2_Error_Invalid_Resolution = -41,
            cJP2_Error_Invalid_Resolution_Unit = -42,
            cJP2_Error_Invalid_Resolution_Type = -43,
            cJP2_Error_Max_Number_Of_ROIs_Reached = -45,

            cJP2_Error_More_Bytes_Required = -50,
            cJP2_Error_Decompression_Cancelled = -51,
            cJP2_Error_File_Format_Required = -52,
            cJP2_Error_JPX_File_Format_Required = -53,
            cJP2_Error_Invalid_Meta_Data_Box_Index = -54,
            cJP2_Error_Invalid_Color_Spec_Index = -55,
            cJP2_Error_Invalid_ICC_Profile = -56,
            cJP2_Error_Use_SetICC_Function = -57,
            cJP2_Error_Use_SetLAB_Function = -58,
            cJP2_Error_Missing_Palette = -59,
            cJP2_Error_Invalid_Palette = -60,
            cJP2_Error_Missing_Component_Mapping = -61,
            cJP2_Error_Invalid_Component_Mapping = -62,
            cJP2_Error_Invalid_Channel_Definition = -63,
            cJP2_Error_Use_SetPalette = -64,
            cJP2_Error_Transcoding_Finished = -65,

            cJP2_Error_Transcode_Scale_Palette_Images = -66,
            cJP2_Error_Invalid_Region = -67,
            cJP2_Error_Lossless_Compression_Mode = -68,

            cJP2_Error_Invalid_License = -90,
            cJP2_Error_License_Level_Too_Low = -91,

            cJP2_Error_Fatal = -100,

            cJP2_Warning_Unable_To_Read_All_Data = 10
        };

        /// The C# definition of JP2_Free_Func.
        /// <param name="pMemory">Is a pointer to start of the block of memory to be freed.</param>
        /// <param name="lFreeParam">Is a user parameter being passed through the library to JP2_Free_Func.</param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate JP2_Error JP2_Free_Func(
                IntPtr pMemory,
                IntPtr lFreeParam);

        /// The C# Definition of the JP2_Input_Func.
        /// <param name="pucData"> Is a pointer to the beginning of the output buffer.</param>
        /// <param name="sComponent"> Is the number of the component that is passed out.</param>
        /// <param name="ulRow"> Is the row counter in the component.</param>
        /// <param name="ulStart"> Is the x value of the first element of the passed segment.</param>
        /// <param name="ulNum"> Is the width of the segment.</param>
        /// <param name="lInputParam"> Is a user parameter being passed through the library to JP2_Input_Func.</param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate JP2_Error JP2_Input_Func(
                IntPtr pucData,
                Int16 sComponent,
                UInt32 ulRow,
                UInt32 ulStart,
                UInt32 ulNum,
                IntPtr lInputParam
            );

        /// The C# definition of JP2_Malloc_Func.
        /// <param name="lSize">Is the requested amount of data in bytes.</param>
        /// <param name="lMallocParam">Is a user parameter being passed through the library to JP2_Malloc_Func.</param>
        /// <return>Returns a void handle to new block of memory, or NULL if there's no room for it.</return>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate IntPtr JP2_Malloc_Func(
                Int32 lSize,
                IntPtr lMallocParam);


        public struct JP2_Managed_Palette_Params
        {
            /// unsigned long -> System.UInt32
            public uint ulEntries;
            /// unsigned long -> System.UInt32
            public uint ulChannels;

            /// unsigned char* -> unsigned __int8
            public byte[] pucBitsPerSample;
            /// unsigned char* -> unsigned __int8
            public byte[] pucSignedSample;
            /// unsigned long**
            public uint[,] ppulPalette;
        }

        public struct JP2_Palette_Params
        {
            /// unsigned long -> System.UInt32
            public uint ulEntries;
            /// unsigned long -> System.UInt32
            public uint ulChannels;

            /// unsigned char*
            public IntPtr pucBitsPerSample;
            /// unsigned char*
            public IntPtr pucSignedSample;
            /// unsigned char**
            public IntPtr ppulPalette;
        }

        public enum JP2_Property_Tag
        {
            cJP2_Prop_Width = 1,
            cJP2_Prop_Height = 2,
            cJP2_Prop_Components = 3,
            cJP2_Prop_Bits_Per_Sample = 4,
            cJP2_Prop_Signed_Samples = 5,
            cJP2_Prop_Tile_Width = 6,
            cJP2_Prop_Tile_Height = 7,
            cJP2_Prop_Num_Tiles = 8,
            cJP2_Prop_File_Format = 9,
            cJP2_Prop_Grid_Width = 10,
            cJP2_Prop_Grid_Height = 11,
            cJP2_Prop_Image_X = 12,
            cJP2_Prop_Image_Y = 13,
            cJP2_Prop_Tile_X = 14,
            cJP2_Prop_Tile_Y = 15,
            cJP2_Prop_Precise = 16,
            cJP2_Prop_Extern_Colorspace = 20,
            cJP2_Prop_Byte_Order = 21,
            cJP2_Prop_Scale_Down = 23,
            cJP2_Prop_Scale_Up = 24,
            cJP2_Prop_InternalReadCache = 25,
            cJP2_Prop_Expand_Bitonal = 26,
            cJP2_Prop_Input_Function = 40,
            cJP2_Prop_Input_Parameter = 41,
            cJP2_Prop_Write_Function = 42,
            cJP2_Prop_Write_Parameter = 43,
            cJP2_Prop_Output_Function = 50,
            cJP2_Prop_Output_Parameter = 51,
            cJP2_Prop_Cancel_Function = 52,
            cJP2_Prop_Cancel_Parameter = 53,
            cJP2_Prop_Packet_Markers = 60,
            cJP2_Prop_Progression = 61,
            cJP2_Prop_Layers = 62,
            cJP2_Prop_Rate_Bytes = 63,
            cJP2_Prop_Rate_Quality = 64,
            cJP2_Prop_Quality_Style = 65,
            cJP2_Prop_Speed_Mode = 66,
            cJP2_Prop_Write_TLM_Marker = 67,
            cJP2_Prop_Guard_Bits = 70,
            cJP2_Prop_Wavelet_Filter = 71,
            cJP2_Prop_Wavelet_Levels = 72,
            cJP2_Prop_Codeblock_Width = 73,
            cJP2_Prop_Codeblock_Height = 74,
            cJP2_Prop_Coder_Options = 75,
            cJP2_Prop_Quantization_Style = 76
        }

        public enum JP2_Quality_Style : long
        {
            /// The default compression scheme uses the PSNR.
            PSNR = 0,
            /// <summary>
            /// Select the smallest decompressed file size for the easiest reading to achieve visually
            /// optimized quality at extra low magnification (aspect width/ bestthumbnail size = > 2 : 1).
            /// </summary>
            Visual_XXSmall = 9,
            /// Select the smallest decompressed file size for the easiest reading to achieve visually
            /// optimized quality at very low magnification(aspect width/ bestthumbnail size = > 1.5 : 1).
            Visual_XSmall = 8,
            /// Select the smallest decompressed file size to achieve visually optimized quality at low
            /// magnification (aspect width/ bestthumbnail size = > 1.0 : 1).
            Visual_Small = 1,
            /// Select the smallest decompressed file size to achieve visually optimized quality at mid
            /// magnification (aspect width/ bestthumbnail size = > 1/1.25 : 1).
            Visual_Medium = 2,
            /// <summary>
            /// Select the smallest decompressed file size to achieve visually optimized quality at 
            /// high magnification (aspect width/ bestthumbnail size = > 1/2 : 1).
            /// </summary>
            Visual_Large = 3,
            /// <summary>
            /// Select the smallest decompressed file size to achieve visually optimized quality at 
            /// extra high magnification (aspect width/ bestthumbnail size = > 1/4 : 1).
            /// </summary>
            Visual_XLarge = 4,
            /// <summary>
            /// Select the smallest decompressed file size to achieve visually optimized quality at 
            /// ultra high magnification (aspect width/ best thumbnail size = > 1/8 : 1).
            /// </summary>
            Visual_XXLarge = 5,
        }

        /// The C# definition of JP2_Read_Func.
        /// <param name="pucData">Is a pointer to the beginning of the output buffer. User should handle input_buffer_size
        /// if information in the buffer is not going to be used elsewhere.</param>
        /// <param name="ulPos">Is the starting position where the caller wants information to be read.</param>
        /// <param name="ulSize"> Is the length of the data the caller wants to read, in bytes.</param>
        /// <param name="lReadParam">Is a user parameter being passed through the library to JP2_Read_Func.</param>
        /// <return>Is the number of bytes read.  If an error has occured, return NULL.</return>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate UInt32 JP2_Read_Func(
                IntPtr pucData,
                UInt32 ulPos,
                UInt32 ulSize,
                IntPtr lReadParam
            );

        public enum JP2_Speed : long
        {
            /// Select fast compression scheme with fewer quantization iterations. 
            Fast = 0,
            /// Select slow compression scheme with extra quantization iterations to find more accurate
            /// optimization to achieve the best compression ratio. 
            Accurate = 1,
        }

        public enum JP2_Wavelet_Filter
        {
            cJP2_Wavelet_9_7 = 0,
            cJP2_Wavelet_5_3
        }

        /// The C# Definition of the JP2_Write_Func.
        /// <param name="pucData">Is a pointer to the beginning of the file to be written.  User handles ulSize allocation
        /// if information in the buffer is not immediately written out and is left in memory.</param>
        /// <param name="ulPos">Is the starting position of caller where data is to be written.</param>
        /// <param name="ulSize">Is the length of data in bytes to be written.</param>
        /// <param name="lWriteParam">Is a user parameter being passed through the library to JP2_Write_Func.</param>
        /// <return>Return value (=0, OK; <0, ERROR_CODE).</return>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate JP2_Error JP2_Write_Func(
                IntPtr pucData,
                UInt32 ulPos,
                UInt32 ulSize,
                IntPtr lWriteParam);

        #region DLL Imports -- not sure how to use JP2_Malloc_Func or JP2_Free_Func
        /// <summary>
        /// One time encode set up call.
        /// </summary>
        /// <param name="lpHandle"> Put a pointer to the handle to the Compression Engine here.  Do not destroy this pointer until you are 
        /// done compressing.</param>
        /// <param name="ulWidth">Image width between 0 - 0xFFFFFFFE.</param>
        /// <param name="ulHeight">Image height between 0 - 0xFFFFFFFE.</param>
        /// <param name="ulBits">Bits per sample between 1 - 31.</param>
        /// <param name="colorspace">See JP2_Colorspace.</param>
        /// <param name="refMallocFunc">Set to the address of the MallocFunc.  If NULL, use malloc in msvcrt.dll</param>
        /// <param name="lMallocParam">Pass in a pointer for the refMallocFunc; Set it to NULL if you are using malloc in msvcrt.dll</param>
        /// <param name="refFreeFunc">Set to the address of the FreeFunc.  If NULL, use free in msvcrt.dll</param>
        /// <param name="lFreeParam">Pass in a pointer for the refFreeFunc; Set it to NULL if you are using malloc in msvcrt.dll</param>
        /// <param name="sComponents">Number of components.</param>
        /// <returns>Returns JP2_Error.cJP2_Error_OK if compression is successfully set up; otherwise, refer to JP2_Error.</returns>
        [DllImport("Mirilix JPX Library.dll")]
        private static extern JP2_Error JP2_Compress_Start(
            ref IntPtr pHandle,
            IntPtr refMallocFunc,
            IntPtr lMallocParam,
            IntPtr refFreeFunc,
            IntPtr lFreeParam,
            Int16 sComponents);

        public static JP2_Error JP2_Compress_Start(
            out JPXEncodeData pEncodeData,
            JP2_Malloc_Func refMallocFunc,
            IntPtr lMallocParam,
            JP2_Free_Func refFreeFunc,
            IntPtr lFreeParam,
            Int16 sComponents)
        {
            IntPtr hMal = IntPtr.Zero;
            if (refMallocFunc != null)
            {
                hMal = Marshal.GetFunctionPointerForDelegate(refMallocFunc);
            }

            IntPtr hFree = IntPtr.Zero;
            if (refFreeFunc != null)
            {
                hFree = Marshal.GetFunctionPointerForDelegate(refFreeFunc);
            }

            // DLL init
            IntPtr lpHandle = IntPtr.Zero ;
            JP2_Error oRetShort = JP2_Compress_Start(ref lpHandle, hMal, lMallocParam, hFree, lFreeParam, sComponents);
            pEncodeData = new JPXEncodeData(lpHandle);

            // Keep Ref since marshal.GetFunctionPtrForDelegate does not.
            if (refMallocFunc != null)
            {
                pEncodeData.AddRef(refMallocFunc);
            }
            if (refFreeFunc != null)
            {
                pEncodeData.AddRef(refFreeFunc);
            }
            return oRetShort;
        }

        /// <summary>
        /// Free the encoding memory.
        /// </summary>
        ///<param name="lpHandle"> Pass the allocate compression engine as the handle.</param>
        /// <returns>Returns JP2_Error.cJP2_Error_OK if decompression delete successfully; otherwise, refer to JP2_Error.</returns>
        [DllImport("Mirilix JPX Library.dll")]
        public static extern JP2_Error JP2_Compress_End(
            IntPtr pHandle);



        /// <summary>
        /// Used to set up (initialize) the decodind state machine.
        /// </summary>
        /// <param name="ppvHandle"> Put a pointer to the handle to the Decompression Engine here.</param>
        /// <param name="refMallocFunc">Set to the address of the MallocFunc.  If NULL, use malloc in msvcrt.dll</param>
        /// <param name="lMallocParam">Pass in a pointer for the refMallocFunc; Set it to NULL if you are using malloc in msvcrt.dll</param>
        /// <param name="refFreeFunc">Set to the address of the FreeFunc.  If NULL, use free in msvcrt.dll</param>
        /// <param name="lFreeParam">Pass in a pointer for the refFreeFunc; Set it to NULL if you are using malloc in msvcrt.dll</param>
        /// <param name="refReadFunc">Set to the address of the ReadFunc.  This can not be null.</param>
        /// <param name="lReadParam">Data from ReadFunc.</param>
        /// <returns>Returns JP2_Error.cJP2_Error_OK if decompression is successfully set up; otherwise, refer to JP2_Error.</returns>
        [DllImportAttribute("Mirilix JPX Library.dll")]
        private static extern JP2_Error JP2_Decompress_Start(
            ref IntPtr pHandle,
            IntPtr refMallocFunc,
            IntPtr lMallocParam,
            IntPtr refFreeFunc,
            IntPtr lFreeParam,
            IntPtr refReadFunc,
            IntPtr lReadParam);

        public static JP2_Error JP2_Decompress_Start(
            out JPXDecodeData pDecodeData,
            JP2_Malloc_Func refMallocFunc,
            IntPtr lMallocParam,
            JP2_Free_Func refFreeFunc,
            IntPtr lFreeParam,
            JP2_Read_Func refReadFunc,
            IntPtr lReadParam)
        {
            IntPtr hMal = IntPtr.Zero;
            if (refMallocFunc != null)
            {
                hMal = Marshal.GetFunctionPointerForDelegate(refMallocFunc);
            }

            IntPtr hFree = IntPtr.Zero;
            if (refFreeFunc != null)
            {
                hFree = Marshal.GetFunctionPointerForDelegate(refFreeFunc);
            }

            IntPtr hRead = Marshal.GetFunctionPointerForDelegate(refReadFunc);

            // DLL init
            IntPtr lpHandle = IntPtr.Zero;
            JP2_Error oRetShort = JP2_Decompress_Start(ref lpHandle, hMal, lMallocParam, hFree, lFreeParam, hRead, lReadParam);
            pDecodeData = new JPXDecodeData(lpHandle);

            // Keep Ref since marshal.GetFunctionPtrForDelegate does not.
            if (refMallocFunc != null)
            {
                pDecodeData.AddRef(refMallocFunc);
            }
            if (refFreeFunc != null)
            {
                pDecodeData.AddRef(refFreeFunc);
            }
            pDecodeData.AddRef(refReadFunc); 

            return oRetShort;
        }

        /// <summary>
        /// Ends the decode by deallocating the memory from the given handle.
        /// </summary>
        /// <param name="pHandle"> A pointer to the handle to the Decompression Engine here.</param>
        /// <returns>Returns JP2_Error.cJP2_Error_OK if decompression is successfully set up; otherwise, returns 
        /// JP2_Error.cJP2_Error_Invalid_Handle if pHandle is NULL.</returns>
        [DllImportAttribute("Mirilix JPX Library.dll")]
        public static extern JP2_Error JP2_Decompress_End(
            IntPtr pHandle);

        /// <summary>
        /// Provide the internal LC with the correct output callback to use
        /// </summary>
        /// <param name="pHandle">A pointer to the handle to the Decompression Engine here.</param>
        /// <param name="pFunc">Set to the address of the Output_Func.  If NULL, use free in msvcrt.dll</param>
        /// <returns> Returns JP2_Error.cJP2_Error_OK if decompression is successfully set up; otherwise, returns
        /// JP2_Error.cJP2_Error_Invalid_Handle if pHandle is NULL.</returns>
        public static JP2_Error JP2_Decompress_SetPropOutputFunction(
            JPXDecodeData pDecodeData,
            JP2_Input_Func pFunc)
        {
            IntPtr hMal = Marshal.GetFunctionPointerForDelegate(pFunc);
            pDecodeData.AddRef(pFunc);
            return JP2_Decompress_SetProp(pDecodeData.Handle, JP2_Property_Tag.cJP2_Prop_Output_Function, hMal);
        }

        /// <summary>
        /// Set the internal LC to use the given color map and number of ranges to generate the LUT
        /// </summary>
        /// <param name="pHandle">Pass in a pointer to the handle to the Compression Engine here.  Do not destroy this opoaque data until you are 
        /// done compressing.</param>
        /// <param name="pucBitsPerSample">Bits per sample between 1 - 31 for each represented channels.</param>
        /// <param name="pucSignedSample">Indicate 0 for unsigned value and 1 for signed value.</param>
        /// <param name="ppulPalette">Color map represneting ulEntries for each represented channels.</param>
        /// <returns>Returns JP2_Error.cJP2_Error_OK if decompression is successfully set up; otherwise, refer to JP2_Error.</returns>
        /// <exception cref="System.AccessViolationException">This exception is thrown when AccessViolation occurs</exception>
        [DllImportAttribute("Mirilix JPX Library.dll")]
        public static extern JP2_Error JP2_Compress_SetPalette(
            IntPtr pHandle,
            // JP2_Palette_Params* pPalette
            IntPtr pPalette
            );

        /// <summary>
        /// Get the internal(decoded) color palette from the compressed image.
        /// </summary>
        /// <param name="pHandle">Pass in a pointer to the handle to the Compression Engine here.  Do not destroy this opoaque data until you are 
        /// done compressing.</param>
        /// <param name="ppPalette">Pointer to a color map structure.</param>
        /// <returns>Returns JP2_Error.cJP2_Error_OK if decompression is successfully set up; otherwise, refer to JP2_Error.</returns>
        /// <exception cref="System.AccessViolationException">This exception is thrown when AccessViolation occurs</exception>
        [DllImportAttribute("Mirilix JPX Library.dll")]
        public static extern JP2_Error JP2_Decompress_GetPalette(
            IntPtr pHandle,
            ref IntPtr ppPalette);

        /// <summary>
        /// This function sets all the properties of the LC to the added properties of the precinct.
        /// </summary>
        /// <param name="pHandle">A pointer to the handle to the Compression Engine here.  Do not destroy this pointer until you are 
        /// done compressing.</param>
        /// <param name="prop">A JP2_Property_Tag.</param>
        /// <param name="pulValue">A pointer to memory where the property value is stored.</param>
        /// <param name="lTile">index of the tile that you want to affect (-1 for all tiles)</param>
        /// <param name="sComponent"> index of the component that you want to affect (-1 for all components)</param>
        /// <returns> Returns JP2_Error.cJP2_Error_OK if decompression is successfully set up; otherwise, refer to JP2_Error.</returns>
        /// <exception cref="System.AccessViolationException">This exception is thrown when AccessViolation occurs</exception>
        [DllImportAttribute("Mirilix JPX Library.dll")]
        public static extern JP2_Error JP2_Compress_SetProp(
            IntPtr pHandle,
            JP2_Property_Tag prop,
            IntPtr pulValue,
            int lTile,
            Int16 sComponent);

        /// <summary>
        /// This function sets all the properties of the LC to the added properties of the precinct.
        /// </summary>
        /// <param name="pHandle">A pointer to the handle to the Decompression Engine here.</param>
        /// <param name="prop">A JP2_Property_Tag.</param>
        /// <param name="pulValue">A pointer to memory where the property value is stored.</param>
        /// <param name="lTile">index of the tile that you want to affect (-1 for all tiles)</param>
        /// <param name="sComponent">index of the component that you want to affect (-1 for all components).</param>
        /// <returns> Returns JP2_Error.cJP2_Error_OK if property is set successfully in case of property on encode or decode.</returns>
        /// <exception cref="System.AccessViolationException">This exception is thrown when AccessViolation occurs</exception>
        [DllImportAttribute("Mirilix JPX Library.dll")]
        public static extern JP2_Error JP2_Decompress_GetProp(
            IntPtr pHandle,
            JP2_Property_Tag prop,
            // void* pulValue
            ref IntPtr pulValue,
            int lTile,
            Int16 sComponent);

        /// <summary>
        /// This function sets a decompression property.  All properties that are passed in here are union properties
        ///	and affect all components and tiles.  There is no way to set heterogeneous property values.  If you need heterogeneous
        ///	property values then use the old possible Decompress_SetProp call.
        /// </summary>
        /// <param name="pHandle">A pointer to the handle to the Decompression Engine here.</param>
        /// <param name="prop">A JP2_Property_Tag.</param>
        /// <param name="value">A pointer to memory where the property value is stored.</param>
        /// <returns>Returns  JP2_Error.cJP2_Error_OK if property is set successfully in case of property on encode or decode.</returns>
        /// <exception cref="System.AccessViolationException">This exception is thrown when AccessViolation occurs</exception>
        [DllImportAttribute("Mirilix JPX Library.dll")]
        public static extern JP2_Error JP2_Decompress_SetProp(
            IntPtr pHandle,
            JP2_Property_Tag prop,
            // value is of type void*
            IntPtr value);

        /// <summary>
        /// This function is called when encoding has already been set up and the codec properties have been set. This sets up the compression and does the quantization.
        /// </summary>
        /// <param name="pHandle">A pointer to the handle to the Compression Engine here.  Do not destroy this pointer until you are 
        /// done compressing.</param>
        /// <returns>Returns JP2_Error.cJP2_Error_OK if compression is successfully set up; otherwise, refer to JP2_Error.</returns>
        /// <exception cref="System.AccessViolationException">This exception is thrown when AccessViolation occurs</exception>
        [DllImportAttribute("Mirilix JPX Library.dll")]
        public static extern JP2_Error JP2_Compress_Image(
            IntPtr pHandle);

        /// <summary>
        /// This function calls the output function given by the user to provide pixel data.
        /// </summary>
        /// <param name="pHandle">A pointer to the handle to the Decompression Engine here.</param>
        /// <returns>JP2_Error.cJP2_Error_OK if successful; otherwise, refer to JP2_Error.</returns>
        /// <exception cref="System.AccessViolationException">This exception is thrown when AccessViolation occurs</exception>
        [DllImportAttribute("Mirilix JPX Library.dll")]
        public static extern JP2_Error JP2_Decompress_Image(
            IntPtr pHandle);

        #endregion
    }
}
