using System;
using Aspose.Words;
using Aspose.Words.Layout;
using System.Reflection;
using System.Linq;

namespace Mirilix.Distillery.Word
{
    public static class WordUtil
    {

        // Assuming layout mode is non-strict gets the number of lines in a paragraph 
        // Copied from here https://forum.aspose.com/t/how-to-count-lines-per-paragraph/17288/14
        // So we don't have to use the internal enumerator 
        public static int GetNumberOfLinesInParagraph(LayoutCollector collector, LayoutEnumerator enumerator, Paragraph paragraph)
        {
            try
            {
                object entity = collector.GetEntity(paragraph);
                object footerEntity = null;
                Node prev = paragraph.PreviousSibling;
                if (prev != null)
                {
                    if (prev.NodeType == NodeType.Paragraph)
                    {
                        enumerator.Current = collector.GetEntity(prev);
                        enumerator.MoveParent();
                        footerEntity = enumerator.Current;
                    }
                    else
                    {
                        return 0;
                    }
                }
                enumerator.Current = entity;
                enumerator.MoveParent();
                int count = 1;
                while (enumerator.Current != footerEntity)
                {
                    if (enumerator.MovePreviousLogical() && enumerator.Current != footerEntity)
                    {
                        ++count;
                    }
                    else
                    {
                        break;
                    }
                }
                return count;
            } catch(Exception)
            {
               return 0;   
            }        
        }

        /// <summary>
        /// Compares only style font size and spacing before/after; line spacing and direct run
        /// formatting are not compared. Two missing styles count as equal.
        /// </summary>
        public static bool ParagraphLinesEqualHeight(ParagraphFormat first, ParagraphFormat second)
        {
            if (first == null || second == null)
            {
                return false;
            }
            if ((first.Style?.Font?.Size != second.Style?.Font?.Size) // font sizes in pt
                || first.SpaceBefore != second.SpaceBefore || first.SpaceAfter != second.SpaceAfter)
            {
                return false;
            }

            return true;
        }

        //A lot of Word properties are read only
        //We could assign each property between doc and paragraph manually
        //Unless we make this so it works with whatever class we pass
        public static void CopyPropertiesTo<T, TU>(this T source, TU dest)
        {
            var sourceProps = typeof(T).GetProperties().Where(p => p.CanRead).ToList();
            var destProps = typeof(TU).GetProperties().Where(p => p.CanWrite).ToList();

            foreach (var sourceProp in sourceProps)
            {
                var destProp = destProps.FirstOrDefault(p => p.Name == sourceProp.Name);
                if (destProp != null)
                {
                    destProp.SetValue(dest, sourceProp.GetValue(source, null), null);
                }
            }
        }
    }
}
