/*
 * Exposes a native JP2/JPX image codec through P/Invoke: the raw entry points, the codec's error,
 * property, colorspace and option enums, and the delegate types it calls back into. The two public
 * Start wrappers turn managed delegates into function pointers, call the native start routine to
 * get a handle, and wrap that handle in a JPXEncodeData or JPXDecodeData that also holds the
 * delegates. Every later SetProp, GetProp, palette, Image and End call takes the handle from one
 * of these Start calls. Native code keeps only bare function pointers, so the wrapper object must
 * stay reachable, and its Close must not run, until the matching End call has returned.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Mirilix.Core.Logger;
using Mirilix.Core.SharedUtilities;

namespace DradeZa.PDFTypes.Filters.JPX
{
    /// <summary>
    /// Every member is static; a native session exists only as the IntPtr handle held inside a
    /// JPXEncodeData or JPXDecodeData.
    /// </summary>
    internal static class JPXAPI
    {
        /// <summary>
        /// The library is looked up by this file name the first time any extern below is called, so
        /// a missing DLL shows up as an exception at that call.
        /// </summary>
        const String JPX_LIB = "Mirilix JPX Library.dll";

#region Dll functions
        /// <summary>
        /// Private raw form: ref pHandle receives the new native handle, and the malloc and free
        /// pointers may be IntPtr.Zero. Callers use the delegate-taking overload further down,
        /// which also keeps the callbacks alive.
        /// </summary>
        [DllImport(JPX_LIB)]
        static extern JP2_Error JP2_Compress_Start(ref IntPtr pHandle, IntPtr refMallocFunc, IntPtr lMallocParam, IntPtr refFreeFunc, IntPtr lFreeParam, Int16 sComponents);
        [DllImport(JPX_LIB)]
        public static extern JP2_Error JP2_Compress_End(IntPtr pHandle);

        /// <summary>
        /// Private raw form of decoder start; unlike the compressor it also takes a read callback
        /// pointer and its parameter, both supplied by the public overload below.
        /// </summary>
        [DllImport(JPX_LIB)]
        static extern JP2_Error JP2_Decompress_Start(ref IntPtr pHandle, IntPtr refMallocFunc, IntPtr lMallocParam, IntPtr refFreeFunc, IntPtr lFreeParam, IntPtr refReadFunc, IntPtr lReadParam);        
        [DllImport(JPX_LIB)]
        public static extern JP2_Error JP2_Decompress_End(IntPtr pHandle);

        [DllImport(JPX_LIB)]
        public static extern JP2_Error JP2_Compress_SetPalette(IntPtr pHandle, IntPtr pPalette);
        [DllImport(JPX_LIB)]
        public static extern JP2_Error JP2_Decompress_GetPalette(IntPtr pHandle, ref IntPtr pPalette);

        [DllImport(JPX_LIB)]
        public static extern JP2_Error JP2_Compress_SetProp(IntPtr pHandle, JP2_Property_Tag prop, IntPtr pulValue, Int32 lTile, Int16 sComponent);
        [DllImport(JPX_LIB)]
        public static extern JP2_Error JP2_Decompress_GetProp(IntPtr pHandle, JP2_Property_Tag prop, ref IntPtr pulValue, Int32 lTile, Int16 sComponent);        
        [DllImport(JPX_LIB)]
        public static extern JP2_Error JP2_Decompress_SetProp(IntPtr pHandle, JP2_Property_Tag prop, IntPtr value);

        [DllImport(JPX_LIB)]
        public static extern JP2_Error JP2_Compress_Image(IntPtr pHandle);
        [DllImport(JPX_LIB)]
        public static extern JP2_Error JP2_Decompress_Image(IntPtr pHandle);
#endregion

#region Enums and Struct      
        /// <summary>
        /// Values come in pairs: each base colorspace is a multiple of ten and its palette variant
        /// is that value plus one, e.g. Gray is 10 and Palette_Gray is 11.
        /// </summary>
        public enum JP2_Colorspace
        {
            cJP2_Colorspace_Gray            = 10,
            cJP2_Colorspace_Palette_Gray    = 11,
            cJP2_Colorspace_RGBa            = 20,
            cJP2_Colorspace_Palette_RGBa    = 21,
            cJP2_Colorspace_RGB_YCCa        = 30,
            cJP2_Colorspace_Palette_YCCa    = 31,
            cJP2_Colorspace_ICCa            = 40,
            cJP2_Colorspace_Palette_ICCa    = 41,
            cJP2_Colorspace_CMYKa           = 50,
            cJP2_Colorspace_Palette_CMYKa   = 51,
            cJP2_Colorspace_CIE_LABa        = 60,
            cJP2_Colorspace_Palette_LABa    = 61,
        }

        /// <summary>
        /// Zero is success, every failure is negative, and the single positive member is a warning,
        /// so a check that accepts only cJP2_Error_OK treats that warning the same as a failure.
        /// </summary>
        public enum JP2_Error
        {
            cJP2_Error_OK                                   = (0),
            cJP2_Error_Failure_Malloc                       = (-1),
            cJP2_Error_Failure_Read                         = (-2),
            cJP2_Error_Failure_Write                        = (-3),
            cJP2_Error_Invalid_Handle                       = (-4),
            cJP2_Error_Invalid_Pointer                      = (-5),
            cJP2_Error_Invalid_Number_Of_Components         = (-6),
            cJP2_Error_Invalid_Component_Index              = (-7),
            cJP2_Error_Invalid_Property_Value               = (-8),
            cJP2_Error_Invalid_Property_Key                 = (-9),
            cJP2_Error_Invalid_Width                        = (-10),
            cJP2_Error_Invalid_Height                       = (-11),
            cJP2_Error_Invalid_Bits_Per_Sample              = (-12),
            cJP2_Error_Invalid_Tile_Arrangement             = (-13),
            cJP2_Error_Invalid_Colorspace                   = (-14),
            cJP2_Error_Invalid_Component_Dimensions         = (-15),
            cJP2_Error_Invalid_Tile_Index                   = (-16),
            cJP2_Error_Invalid_Resolution_Level             = (-17),
            cJP2_Error_Invalid_Wavelet_Filter_Combination   = (-18),
            cJP2_Error_Invalid_Stream                       = (-19),
            cJP2_Error_Single_Value_For_All_Components      = (-20),
            cJP2_Error_Single_Value_For_All_Tiles           = (-21),
            cJP2_Error_Read_Only_Property                   = (-22),
            cJP2_Error_Set_Only_Property                    = (-23),
            cJP2_Error_Quality_Compression_Mode             = (-24),
            cJP2_Error_Decompression_Only_Property          = (-25),
            cJP2_Error_Compression_Only_Property            = (-26),
            cJP2_Error_Bits_Per_Sample_Too_High             = (-27),
            cJP2_Error_Input_Callback_Undefined             = (-28),
            cJP2_Error_Write_Callback_Undefined             = (-29),
            cJP2_Error_Read_Callback_Undefined              = (-30),
            cJP2_Error_Cannot_Find_Suitable_Grid             = (-31),
            cJP2_Error_Byte_Compression_Mode                = (-32),
            cJP2_Error_Requested_File_Size_Too_Small        = (-33),
            cJP2_Error_Invalid_Sample_Rate                  = (-34),
            cJP2_Error_Not_Yet_Supported                    = (-35),
            cJP2_Error_Trial_Time_Expired                   = (-36),
            cJP2_Error_Invalid_Quantization_Filter_Pair     = (-37),
            cJP2_Error_Invalid_Precinct_Dimensions          = (-38),
            cJP2_Error_ROI_Shift_Failed                     = (-39),
            cJP2_Error_Scale_Factor_Is_Too_Large            = (-40),
            cJP2_Error_Invalid_Resolution                   = (-41),
            cJP2_Error_Invalid_Resolution_Unit              = (-42),
            cJP2_Error_Invalid_Resolution_Type              = (-43),
            cJP2_Error_Max_Number_Of_ROIs_Reached           = (-45),
            cJP2_Error_More_Bytes_Required                  = (-50),
            cJP2_Error_Decompression_Cancelled              = (-51),
            cJP2_Error_File_Format_Required                 = (-52),
            cJP2_Error_JPX_File_Format_Required             = (-53),
            cJP2_Error_Invalid_Meta_Data_Box_Index          = (-54),
            cJP2_Error_Invalid_Color_Spec_Index             = (-55),
            cJP2_Error_Invalid_ICC_Profile                  = (-56),
            cJP2_Error_Use_SetICC_Function                  = (-57),
            cJP2_Error_Use_SetLAB_Function                  = (-58),
            cJP2_Error_Missing_Palette                      = (-59),
            cJP2_Error_Invalid_Palette                      = (-60),
            cJP2_Error_Missing_Component_Mapping            = (-61),
            cJP2_Error_Invalid_Component_Mapping            = (-62),
            cJP2_Error_Invalid_Channel_Definition           = (-63),
            cJP2_Error_Use_SetPalette                       = (-64),
            cJP2_Error_Transcoding_Finished                 = (-65),
            cJP2_Error_Transcode_Scale_Palette_Images       = (-66),
            cJP2_Error_Invalid_Region                       = (-67),
            cJP2_Error_Lossless_Compression_Mode            = (-68),
            cJP2_Error_Invalid_License                      = (-90),
            cJP2_Error_License_Level_Too_Low                = (-91),
            cJP2_Error_Fatal                                = (-100),
            cJP2_Warning_Unable_To_Read_All_Data            = (10),        
        }

        /// <summary>
        /// Managed counterpart of JP2_Palette_Params: per-channel bit depth and signedness as byte
        /// arrays, and the palette entries as a two-dimensional uint array instead of raw pointers.
        /// </summary>
        public struct JP2_Managed_Palette_Params
        {
            public uint ulEntries;
            public uint ulChannels;
            public byte[] pucBitsPerSample;
            public byte[] pucSignedSample;
            public uint[,] ppulPalette;
        }
        /// <summary>
        /// Field order matters, because C# structs default to sequential layout and the three
        /// IntPtr fields hold raw addresses in the same order as the managed counterpart's arrays.
        /// </summary>
        public struct JP2_Palette_Params
        {
            public uint ulEntries;
            public uint ulChannels;
            public IntPtr pucBitsPerSample;
            public IntPtr pucSignedSample;
            public IntPtr ppulPalette; // <- 2-dimensional array of unsigned longs
        }

        /// <summary>
        /// Each numeric value is the key the native SetProp and GetProp functions receive; the
        /// gaps, such as 17 to 19, 22 and 27 to 39, have no member here.
        /// </summary>
        public enum JP2_Property_Tag
        {
            // Image Characteristics - Read-only
            cJP2_Prop_Width                     = (1), // Value: Width of the image
            cJP2_Prop_Height                    = (2), // Value: Height of the image
            cJP2_Prop_Components                = (3), // Value: Number of components of the image
            cJP2_Prop_Bits_Per_Sample           = (4), // Value: Bits per sample
            cJP2_Prop_Signed_Samples            = (5), // Value: Whether or not samples are signed
            cJP2_Prop_Tile_Width                = (6), // Value: Width of each tile
            cJP2_Prop_Tile_Height               = (7), // Value: Height of each tile
            cJP2_Prop_Num_Tiles                 = (8), // Value: Number of tiles in image
            cJP2_Prop_File_Format               = (9), // Value: Whether file is jp2 format or not
            cJP2_Prop_Grid_Width                = (10), // Value: Width of tiling grid
            cJP2_Prop_Grid_Height               = (11), // Value: Height of tiling grid
            cJP2_Prop_Image_X                   = (12), // Value: X Coordinate of image
            cJP2_Prop_Image_Y                   = (13), // Value: Y Coordinate of image
            cJP2_Prop_Tile_X                    = (14), // Value: Horizontal index of tile in image
            cJP2_Prop_Tile_Y                    = (15), // Value: Vertical index of tile in image
            cJP2_Prop_Precise                   = (16), // Value: Whether or not to use fix point math
            // Misc
            cJP2_Prop_Extern_Colorspace         = (20), // Value: External colorspace i.e. JP2_Colorspace
            cJP2_Prop_Byte_Order                = (21), // Value: LSB or MSB first
            cJP2_Prop_Scale_Down                = (23), // Value: Number of doublings to scale 
            cJP2_Prop_Scale_Up                  = (24), // Value: Number of doublings to scale
            cJP2_Prop_InternalReadCache         = (25),	// Value: Number of rows of component images in reader cache
            cJP2_Prop_Expand_Bitonal            = (26), // Value: 1-bit greyscale images    --> 1..255 greyscale image
            // Decompression Callback Functions                                                       
            cJP2_Prop_Input_Function            = (40), // Value: User's input callback function
            cJP2_Prop_Input_Parameter           = (41), // Value: User's input callback parameter
            // Compression Callback Functions
            cJP2_Prop_Write_Function            = (42), // Value: User's write callback function
            cJP2_Prop_Write_Parameter           = (43), // Value: User's write callback parameter
            // Common Callback Functions
            cJP2_Prop_Output_Function           = (50), // Value: User's output callback function
            cJP2_Prop_Output_Parameter          = (51), // Value: User's output callback parameter
            cJP2_Prop_Cancel_Function           = (52), // Value: User's cancel callback function
            cJP2_Prop_Cancel_Parameter          = (53), // Value: User's cancel callback parameter
            // Decompression controls
            cJP2_Prop_Packet_Markers            = (60), // Value: Whether or not to read the packet markers
            // Compression controls                                                                   
            cJP2_Prop_Progression               = (61), // Value: Progression Order
            cJP2_Prop_Layers                    = (62), // Value: Number of "layers"
            cJP2_Prop_Rate_Bytes                = (63), // Value: Bytes desired of compressed image
            cJP2_Prop_Rate_Quality              = (64), // Value: Percentage of quality desired of compressed image
            cJP2_Prop_Quality_Style             = (65), // Value: JP2_Quality_Style enum value 
            cJP2_Prop_Speed_Mode                = (66), // Value: Fast or Accurate
            cJP2_Prop_Write_TLM_Marker          = (67),	// Value: Whether or not to write TLM Markers
            cJP2_Prop_Guard_Bits                = (70), // Value: Guard bits to allow for lossy quantization
            cJP2_Prop_Wavelet_Filter            = (71), // Value: Limit wavelet filter search
            cJP2_Prop_Wavelet_Levels            = (72), // Value: Number of decomposition levels
            cJP2_Prop_Codeblock_Width           = (73), // Value: Codeblock width
            cJP2_Prop_Codeblock_Height          = (74), // Value: Codeblock height
            cJP2_Prop_Coder_Options             = (75), // Value: Use 8x8 MQCODER, ..., Test Mode Reset, ..., Kakadu VM Termination, ...
            cJP2_Prop_Quantization_Style        = (76), // Value: Quantization style
        }


        /// <summary>
        /// Backed by long, and the numbers do not follow the size order of the names, e.g.
        /// Visual_Small is 1 while Visual_XSmall is 8 and Visual_XXSmall is 9.
        /// </summary>
        public enum JP2_Quality_Style : long
        {
            PSNR            = 0,
            Visual_XXSmall  = 9,
            Visual_XSmall   = 8,
            Visual_Small    = 1,
            Visual_Medium   = 2,
            Visual_Large    = 3,
            Visual_XLarge   = 4,
            Visual_XXLarge  = 5,
        }        
        /// <summary>
        /// Also backed by long, with Fast as 0 and Accurate as 1.
        /// </summary>
        public enum JP2_Speed : long
        {
            Fast = 0,
            Accurate = 1,
        }

        public enum JP2_Wavelet_Filter
        {
            cJP2_Wavelet_9_7 = 0, // lossy
            cJP2_Wavelet_5_3 = 1 // lossless
        }     

#endregion
        #region Delegates for C functions
        /// <summary>
        /// The attribute makes the function pointers produced from these delegates use the Cdecl
        /// convention. Each pointer stays valid only while its delegate is reachable, which is why
        /// the wrappers below store every delegate they convert.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate IntPtr JP2_Malloc_Func(int lSize, IntPtr lMallocParam);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate JP2_Error JP2_Free_Func(IntPtr pMemory, IntPtr lFreeParam);
        /// <summary>
        /// ulPos and ulSize are UInt32, so this callback cannot express positions or sizes beyond
        /// the 32-bit range.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate UInt32 JP2_Read_Func(IntPtr pucData, UInt32 ulPos, UInt32 ulSize, IntPtr lReadParam);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate JP2_Error JP2_Write_Func(IntPtr pucData, UInt32 ulPos, UInt32 ulSize, IntPtr lWriteParam);
        /// <summary>
        /// sComponent, ulRow, ulStart and ulNum locate the samples in pucData;
        /// JP2_Decompress_SetPropOutputFunction registers a delegate of this type.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate JP2_Error JP2_Input_Func(IntPtr pucData, Int16 sComponent, UInt32 ulRow, UInt32 ulStart, UInt32 ulNum, IntPtr lInputParam);
        #endregion

        /// <summary>
        /// Pairs a compression handle with a list whose only job is to keep callback delegates
        /// reachable; as long as this object is reachable, so are the delegates whose pointers the
        /// native side holds.
        /// </summary>
        public class JPXEncodeData
        {
            IntPtr                  m_iHandle;
            List<object>            m_oGCSafeObjects;

            internal JPXEncodeData(IntPtr pHandle)
            {
                m_iHandle        = pHandle;                
                m_oGCSafeObjects = new List<object>();                                      
            }

            public IntPtr Handle
            {
                get { return m_iHandle; }
            }
            internal void AddGCSafeObject(object pObj) { m_oGCSafeObjects.Add(pObj); }
            /// <summary>
            /// Only drops the delegate references and leaves the native session open, so
            /// JP2_Compress_End must be called with Handle before this.
            /// </summary>
            public void Close()
            {                
                m_oGCSafeObjects.Clear();
            }
        }
             
        /// <summary>
        /// Same shape as JPXEncodeData, but for a decompression handle; its list also gets the read
        /// callback and any output function registered later.
        /// </summary>
        public class JPXDecodeData
        {
            IntPtr m_iHandle;
            List<object> m_oGCSafeObjects;

            internal JPXDecodeData(IntPtr pHandle)
            {
                m_iHandle = pHandle;
                m_oGCSafeObjects = new List<object>();
            }
            
            public IntPtr Handle
            {
                get { return m_iHandle; }
            }
            
            internal void AddGCSafeObject(object pObj) { m_oGCSafeObjects.Add(pObj); }
            /// <summary>
            /// As with the encoder, call JP2_Decompress_End with Handle before Close, so that no
            /// stored callback pointer outlives its delegate.
            /// </summary>
            public void Close()
            {                
                m_oGCSafeObjects.Clear();
            }
        }
        
        /// <summary>
        /// A null malloc or free delegate is passed on as IntPtr.Zero and is not stored.
        /// pEncodeData is created whatever oRes is, so after a failure it holds whatever handle
        /// value the native call left, or IntPtr.Zero if it was untouched; check the result before
        /// using Handle.
        /// </summary>
        public static JP2_Error JP2_Compress_Start(out JPXEncodeData pEncodeData, JP2_Malloc_Func refMallocFunc, IntPtr lMallocParam, JP2_Free_Func refFreeFunc, IntPtr lFreeParam, Int16 sComponents)
        {
            IntPtr iMallocFunc = IntPtr.Zero;
            if (refMallocFunc != null)
            {
                iMallocFunc = Marshal.GetFunctionPointerForDelegate(refMallocFunc);
            }
            IntPtr iFreeFunc = IntPtr.Zero;
            if (refFreeFunc != null)
            {
                iFreeFunc = Marshal.GetFunctionPointerForDelegate(refFreeFunc);
            }
            IntPtr iHandle = IntPtr.Zero;
            JP2_Error oRes = JP2_Compress_Start(ref iHandle, iMallocFunc, lMallocParam, iFreeFunc, lFreeParam, sComponents);

            // Because the delegates are used again after the native call, they also stay reachable
            // while that call runs.
            pEncodeData = new JPXEncodeData(iHandle);
            
            // Attempt to keep these objects from being gc'ed while still asked to.
            if (refMallocFunc != null)
            {
                pEncodeData.AddGCSafeObject(refMallocFunc);
            }
            if (refFreeFunc != null)
            {
                pEncodeData.AddGCSafeObject(refFreeFunc);
            }
                     
            return oRes;
        }
        /// <summary>
        /// Malloc and free are optional, as in the compressor. refReadFunc is converted without a
        /// null check, and Marshal.GetFunctionPointerForDelegate throws ArgumentNullException on
        /// null, so a read callback is required.
        /// </summary>
        public static JP2_Error JP2_Decompress_Start(out JPXDecodeData pDecodeData, JP2_Malloc_Func refMallocFunc, IntPtr lMallocParam, JP2_Free_Func refFreeFunc, IntPtr lFreeParam, JP2_Read_Func refReadFunc, IntPtr lReadParam)
        {
            IntPtr iMallocFunc = IntPtr.Zero;
            if (refMallocFunc != null)
            {
                iMallocFunc = Marshal.GetFunctionPointerForDelegate(refMallocFunc);
            }
            IntPtr iFreeFunc = IntPtr.Zero;
            if (refFreeFunc != null)
            {
                iFreeFunc = Marshal.GetFunctionPointerForDelegate(refFreeFunc);
            }
            IntPtr iReadFunc = Marshal.GetFunctionPointerForDelegate(refReadFunc);
            IntPtr iHandle = IntPtr.Zero;
            JP2_Error oRes = JP2_Decompress_Start(ref iHandle, iMallocFunc, lMallocParam, iFreeFunc, lFreeParam, iReadFunc, lReadParam);

            pDecodeData = new JPXDecodeData(iHandle);

            // Attempt to keep these objects from being gc'ed while still asked to.
            if (refMallocFunc != null)
            {
                pDecodeData.AddGCSafeObject(refMallocFunc);
            }
            if (refFreeFunc != null)
            {
                pDecodeData.AddGCSafeObject(refFreeFunc);
            }
            pDecodeData.AddGCSafeObject(refReadFunc);

            return oRes;
        }

        /// <summary>
        /// Registers pFunc under cJP2_Prop_Output_Function and stores it in pDecodeData so its
        /// pointer stays valid. pDecodeData must be the live object from JP2_Decompress_Start, and
        /// pFunc must not be null.
        /// </summary>
        public static JP2_Error JP2_Decompress_SetPropOutputFunction(JPXDecodeData pDecodeData, JP2_Input_Func pFunc)
        {
            IntPtr pFuncPtr = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(pFunc);
            pDecodeData.AddGCSafeObject(pFunc);
            return JP2_Decompress_SetProp(pDecodeData.Handle, JP2_Property_Tag.cJP2_Prop_Output_Function, pFuncPtr);
        }
    }        
}
