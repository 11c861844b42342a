/*
 * Supplies the fixed list of font sizes on offer: twenty-two ascending values, made up of every
 * whole size from 2 to 12, the even sizes from 14 to 28, and then 36, 48 and 72.
 */
using System.Collections.Generic;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.DataSources
{
    public class FontSizeDataSource
    {
        public FontSizeDataSource()
        {
            // Each data source builds its own list.
            ItemsSource = new List<float>
            {
                2.0f,
                3.0f,
                4.0f,
                5.0f,
                6.0f,
                7.0f,
                8.0f,
                9.0f,
                10.0f,
                11.0f,
                12.0f,
                14.0f,
                16.0f,
                18.0f,
                20.0f,
                22.0f,
                24.0f,
                26.0f,
                28.0f,
                36.0f,
                48.0f,
                72.0f,
            };
        }

        public List<float> ItemsSource { get; }
    }
}
