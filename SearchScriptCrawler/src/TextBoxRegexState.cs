/*
 * Stores a text with a selection start and length, set together in the constructor and each
 * replaceable through its property.
 */
using System;

namespace SearchScriptCrawler
{
    internal class TextBoxRegexState
    {
        private int selectedStart=0;
        private int selectedLength=0;
        private String text="";
        public int SelectedStart
        {
            get { return selectedStart; }
            set { selectedStart = value; }
        }
        public int SelectedLength
        {
            get { return selectedLength; }
            set { selectedLength = value; }
        }
        public String Text
        {
            get { return text; }
            set { text = value; }
        }
        /// <summary>
        /// Nothing checks that the selection lies within the text or that the text is not null.
        /// </summary>
        public TextBoxRegexState(String text,int selectedStart,int selectedLength)
        {
            this.text = text;
            this.selectedStart = selectedStart;
            this.selectedLength = selectedLength;
        }
    }
   
}
