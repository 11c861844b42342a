/*
 * Holds the four colour terms and the specular power of a lit surface, with a copy method and a
 * comparer that tells materials apart by colour for use in dictionaries and sets.
 */
using System.Collections.Generic;
using Mirilix.Core.NORTEVEX;

namespace DradeZa.PDFGraphics3D.Scene
{
   /// <summary>
   /// Rigorous definition of a reasonable 3D material.
   /// </summary>
   public struct Material3D
   {
      public BBColor4 Diffuse;

      public BBColor4 Specular;

      public BBColor4 Ambient;

      public BBColor4 Emissive;

      public float Power;

      /// <summary>
      /// Return a deep copy of the material.
      /// </summary>
      public Material3D Clone()
      {
         // Builds a new struct by assigning each field in turn.
         return new Material3D()
         {
            Diffuse = this.Diffuse,
            Specular = this.Specular,
            Ambient = this.Ambient,
            Emissive = this.Emissive,
            Power = this.Power,
         };
      }

      /// <summary>
      /// Value comparison for material equality
      /// </summary>
      public class ValueComparer : IEqualityComparer<Material3D>
      {
         public bool Equals(Material3D x, Material3D y)
         {
            // Only the four colours are compared, so two materials that differ only in Power are
            // equal.
            return x.Diffuse == y.Diffuse && x.Specular == y.Specular && x.Ambient == y.Ambient && x.Emissive == y.Emissive;
         }

         public int GetHashCode(Material3D obj)
         {
            // Starting from 0, each step multiplies by 17 and adds the next colour's ARGB value,
            // so the first step yields Diffuse's ARGB value. Unchecked lets overflow wrap around
            // instead of throwing, and Power is left out, as in Equals.
            int hash = 0;
            unchecked
            {
               hash = hash * 17 + obj.Diffuse.ToArgb();
               hash = hash * 17 + obj.Specular.ToArgb();
               hash = hash * 17 + obj.Ambient.ToArgb();
               hash = hash * 17 + obj.Emissive.ToArgb();
            }
            return hash;
         }
      }

   }
}
