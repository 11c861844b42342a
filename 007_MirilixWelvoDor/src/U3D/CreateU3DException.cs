using System;

namespace Mirilix.WelvoDor.U3D
{
   /// <summary>
   /// Thrown when creating the 3D file fails, carrying the numeric failure code so callers can
   /// report it.
   /// </summary>
   internal class CreateU3DException : Exception
   {
      private int m_iResult;

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="result">The coded result of the failure </param>
      internal CreateU3DException(int result)
      {
         // The code is stored exactly as given; no range is checked.
         m_iResult = result;
      }

      /// <summary>
      /// Gets the coded result of the failure
      /// </summary>
      internal int Result
      {
         get { return m_iResult; }
      }
   }
}
