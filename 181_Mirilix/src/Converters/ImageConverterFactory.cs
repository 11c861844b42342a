/*
 * Creates ImageConverter instances for the converter framework, passing each one the static
 * Creator string, and answers type queries from the converter's shared static type lists. Unlike
 * ImageConverter's own SupportsInputType and SupportsOutputType, the checks here do not lowercase,
 * so "PNG" is not found.
 */
using System;
using System.Collections.Generic;
using Mirilix.Configuration;
using Mirilix.Core.SharedUtilities;
using Mirilix.Core.Localization;

namespace Mirilix.Converters
{
     public class ImageConverterFactory : MarshalByRefObject, IConverterFactory, IConfigurable, IFactory
     {
          /// <summary>
          /// Read when a converter is created, so a new value only reaches output once another
          /// converter has been constructed.
          /// </summary>
          static string s_sCreator = "Mirilix Q";

          static public String Creator
          {
               get{ return s_sCreator; }

               set{ s_sCreator = value; }
          }

          public String Name { get { return "Image Converter Module";} }

          public String ProductName
          {
               get
               { return CoreLoc.Translated.SubProductImageConverter; }
          }

          public int Priority { get { return 3;} }

          /// <summary>
          /// The default timeout is in milliseconds: 15 * 60 * 1000 = 900000, which is fifteen
          /// minutes.
          /// </summary>
          int m_oTimeout = 15 * 60 * 1000;

          public int ConvertTimeout
          {
               set
               {
                    m_oTimeout = value;
               }
               get
               {
                    return m_oTimeout;
               }
          }

          public IConverter CreateConverter()
          {
               return new ImageConverter(s_sCreator);
          }

          public bool SupportsOutputType(String type)
          {
               return ImageConverter.sOutputTypes.Contains(type);
          }
          public bool SupportsInputType(String type)
          {
               return ImageConverter.sInputTypes.Contains(type);
          }

          public List<String> InputTypes()
          {
               return ImageConverter.sInputTypes;
          }

          public List<String> OutputTypes()
          {
               return ImageConverter.sOutputTypes;
          }
          public void Dispose()
          {
          }

          public bool Configure(IConfiguration config)
          {
               return true;
          }

          /// <summary>
          /// Not supported: reading this property throws NotSupportedException.
          /// </summary>
          public string LastError
          {
               get { throw new NotSupportedException(); }
          }
     }
}
