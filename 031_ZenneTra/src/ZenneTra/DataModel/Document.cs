/*
 * Plain data holders for a paged document: a Document keeps a list of Page objects, and each Page
 * keeps its index and an array of characters, all exposed through get/set properties that store
 * and return the given references without validation or copying.
 */
using System;
using System.Collections.Generic;

namespace ZenneTra.DataModel
{
    public class Page
    {
        protected int index;
        /// <summary>
        /// Null until Characters is set; neither constructor allocates it.
        /// </summary>
        protected Character[] characters;

        #region Properties

        public int Index
        {
            get
            {
                return index;
            }
            set
            {
                index = value;
            }
        }

        public Character[] Characters
        {
            get
            {
                return characters;
            }
            set
            {
                characters = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Leaves index at 0 and characters null.
        /// </summary>
        public Page()
        {
            
        }

        public Page(int index)
        {
            this.index = index;
        }

        #endregion
    }

    public class Document
    {
        /// <summary>
        /// Stays null until the Pages setter assigns a list; the constructor creates none.
        /// </summary>
        protected List<Page> pages;

        #region Properties

        public List<Page> Pages
        {
            get
            {
                return pages;
            }
            set
            {
                pages = value;
            }
        }
        #endregion

        #region Methods

        public Document()
        {

        }


        #endregion
    }
}
