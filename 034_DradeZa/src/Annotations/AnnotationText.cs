/*
 * Models a PDF text annotation. ParseData reads its Open, Name, State and StateModel entries from
 * the annotation dictionary into fields. RebuildData writes them back and builds normal and down
 * appearance streams from a built-in icon chosen by Name. Each icon exists as a pair of PDF
 * content strings whose {COLOR} placeholder RebuildData fills with the annotation's RGB color, and
 * again as path calls in NoApStreamRendererText for drawing without an appearance stream. Both
 * ways of drawing size the box to the icon, not to user input. StateModel decides how SetInReplyTo
 * and BuildInReplyTo attach the annotation to a parent, and RemoveInReplyTo detaches it.
 */
using System;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Annotations.Status;
using DradeZa.Properties;
using DradeZa.Dependencies;
using DradeZa.Util;

namespace DradeZa.Annotations
{
   using L = DradeZa.Annotations.AnnotationText; // inside the namespace, so that DradeZa.L does not hide it
   /// <summary>
   /// Keeps four dictionary entries as fields. ParseData fills them from the dictionary and
   /// RebuildData writes them back, so a change made through the properties reaches the PDF data
   /// only once RebuildData has run.
   /// </summary>
   public class AnnotationText : AnnotationMarkup
   {
      // keys
      public const String NAME = "DradeZa.Annotations.AnnotationText";
      /// <summary>
      /// Dictionary key for the open flag. ParseData treats a missing or non-boolean value as
      /// false, and RebuildData removes the key rather than writing false, so only a true value is
      /// ever stored.
      /// </summary>
      private const String KEY_OPEN = "Open";
      /// <summary>
      /// Key for the icon name. It is read only as a PDF name object, and its value selects one of
      /// the KEY_NAME_* icons both in RebuildData and in the renderer's switch.
      /// </summary>
      private const String KEY_NAME = "Name";
      /// <summary>
      /// Key for the state text. It is stored as an encoded PDF text string rather than a name, and
      /// it is decoded through PDFTextString when read.
      /// </summary>
      private const String KEY_STATE = "State";
      /// <summary>
      /// Key for the state model. A non-null StateModel is what IsStatusMarkup tests, and it routes
      /// a reply to the marked or status handling instead of the plain reply list.
      /// </summary>
      private const String KEY_STATEMODEL = "StateModel";

      /// <summary>
      /// Values accepted under the Name key. Each has a matching normal and down content string and
      /// a width and height constant. Any value outside this set draws the Note icon, because both
      /// switches put the default label on the Note branch.
      /// </summary>
      public const String KEY_NAME_COMMENT = "Comment";
      public const String KEY_NAME_KEY = "Key";
      public const String KEY_NAME_NOTE = "Note";
      public const String KEY_NAME_HELP = "Help";
      public const String KEY_NAME_NEWPARAGRAPH = "NewParagraph";
      public const String KEY_NAME_PARAGRAPH = "Paragraph";
      public const String KEY_NAME_INSERT = "Insert";
      public const String KEY_NAME_CHECKMARK = "Check";
      public const String KEY_NAME_CIRCLE = "Circle";
      public const String KEY_NAME_CROSS = "Cross";
      public const String KEY_NAME_RIGHTARROW = "RightArrow";
      public const String KEY_NAME_RIGHTPOINTER = "RightPointer";
      public const String KEY_NAME_STAR = "Star";
      public const String KEY_NAME_UPARROW = "UpArrow";
      public const String KEY_NAME_UPLEFTARROW = "UpLeftArrow";

      /// <summary>
      /// The one state model that ParseData, SetInReplyTo and BuildInReplyTo handle by name. It has
      /// the same text as KEY_STATE_MARKED, so the same word serves as both a model and a state.
      /// </summary>
      public const String KEY_STATEMODEL_MARKED = "Marked";
      public const String KEY_STATE_MARKED = "Marked";
      /// <summary>
      /// State that ParseData assigns when the model is Marked and the dictionary holds no State
      /// entry.
      /// </summary>
      public const String KEY_STATE_UNMARKED = "Unmarked";

      // normal appearance - icon comments
      private const String AP_COMMENTS_N = "0 G {COLOR} rg 0 i 0.60 w 4 M 1 j 0 J []0 d  19.62 7.52 m " +
            "19.62 5.72 18.12 4.26 16.28 4.26 c 9.07 4.25 l 4.93 0.32 l 6.03 4.26 l 3.70 4.26 l 1.86 4.26 0.36 " +
            "5.72 0.36 7.52 c 0.36 14.37 l 0.36 16.17 1.86 17.63 3.70 17.63 c 16.28 17.63 l 18.12 17.63 19.62 16.17 " +
            "19.62 14.37 c 19.62 7.52 l h B 0 g 3.87 14.41 m 3.70 14.41 3.57 14.28 3.57 14.11 c 3.57 13.95 3.70 13.81 " +
            "3.87 13.81 c 16.10 13.81 l 16.27 13.81 16.41 13.95 16.41 14.11 c 16.41 14.28 16.27 14.41 16.10 14.41 c 3.87 14.41 l h f 3.87 11.23 m " +
            "3.70 11.23 3.57 11.10 3.57 10.93 c 3.57 10.76 3.70 10.63 3.87 10.63 c 16.10 10.63 l 16.27 10.63 16.41 10.76 " +
            "16.41 10.93 c 16.41 11.10 16.27 11.23 16.10 11.23 c 3.87 11.23 l h f 3.87 8.05 m 3.70 8.05 3.57 7.91 3.57 " +
            "7.75 c 3.57 7.58 3.70 7.45 3.87 7.45 c 12.84 7.45 l 13.01 7.45 13.15 7.58 13.15 7.75 c 13.15 7.91 13.01 8.05 " +
            "12.84 8.05 c 3.87 8.05 l h f ";

      // down appearance - icon comments
      private const String AP_COMMENTS_D = "0 g {COLOR} RG 0 i 0.60 w 4 M 1 j 0 J []0 d  19.62 7.52 m " +
            "19.62 5.72 18.12 4.26 16.28 4.26 c 9.07 4.25 l 4.93 0.32 l 6.03 4.26 l 3.70 4.26 l 1.86 4.26 0.36 " +
            "5.72 0.36 7.52 c 0.36 14.37 l 0.36 16.17 1.86 17.63 3.70 17.63 c 16.28 17.63 l 18.12 17.63 19.62 16.17 " +
            "19.62 14.37 c 19.62 7.52 l h B {COLOR} rg 3.87 14.41 m 3.70 14.41 3.57 14.28 3.57 14.11 c 3.57 13.95 3.70 13.81 " +
            "3.87 13.81 c 16.10 13.81 l 16.27 13.81 16.41 13.95 16.41 14.11 c 16.41 14.28 16.27 14.41 16.10 14.41 c 3.87 14.41 l h f 3.87 11.23 m " +
            "3.70 11.23 3.57 11.10 3.57 10.93 c 3.57 10.76 3.70 10.63 3.87 10.63 c 16.10 10.63 l 16.27 10.63 16.41 10.76 " +
            "16.41 10.93 c 16.41 11.10 16.27 11.23 16.10 11.23 c 3.87 11.23 l h f 3.87 8.05 m 3.70 8.05 3.57 7.91 3.57 " +
            "7.75 c 3.57 7.58 3.70 7.45 3.87 7.45 c 12.84 7.45 l 13.01 7.45 13.15 7.58 13.15 7.75 c 13.15 7.91 13.01 8.05 " +
            "12.84 8.05 c 3.87 8.05 l h f ";

      // width and height - icon comments
      private const float AP_COMMENTS_WIDTH = 20.0f, AP_COMMENTS_HEIGHT = 18.0f;

      // appearance - help icon
      private const String AP_HELP_N = "0 G {COLOR} rg 0 i 0.59 w 4 M 1 j 0 J []0 d  19.62 9.96 m " +
            "19.62 4.64 15.31 0.33 9.99 0.33 c 4.67 0.33 0.36 4.64 0.36 9.96 c 0.36 15.28 4.67 19.59 9.99 19.59 c " +
            "15.31 19.59 19.62 15.28 19.62 9.96 c h B 1 1 1 rg 5.58 12.79 m 5.58 13.36 5.76 13.93 6.12 14.51 c " +
            "6.48 15.09 7.01 15.57 7.70 15.95 c 8.40 16.33 9.20 16.52 10.13 16.52 c 10.99 16.52 11.75 16.36 12.40 16.04 c " +
            "13.06 15.73 13.57 15.30 13.93 14.75 c 14.29 14.21 14.47 13.61 14.47 12.97 c 14.47 12.47 14.37 12.03 14.16 11.65 c " +
            "13.96 11.27 13.71 10.94 13.43 10.67 c 13.15 10.39 12.64 9.93 11.91 9.28 c 11.71 9.09 11.54 8.93 11.42 8.79 c " +
            "11.30 8.65 11.21 8.52 11.14 8.41 c 11.09 8.29 11.04 8.18 11.01 8.06 c 10.97 7.95 10.92 7.74 10.86 7.45 c " +
            "10.74 6.84 10.39 6.53 9.80 6.53 c 9.49 6.53 9.23 6.63 9.02 6.83 c 8.81 7.03 8.71 7.33 8.71 7.73 c " +
            "8.71 8.23 8.78 8.66 8.94 9.02 c 9.09 9.39 9.30 9.71 9.56 9.98 c 9.81 10.26 10.16 10.59 10.59 10.96 c " +
            "10.97 11.30 11.25 11.55 11.42 11.72 c 11.59 11.88 11.73 12.07 11.85 12.28 c 11.96 12.49 12.02 12.71 12.02 12.96 c " +
            "12.02 13.43 11.84 13.83 11.49 14.16 c 11.14 14.48 10.68 14.64 10.13 14.64 c 9.48 14.64 9.00 14.48 8.69 14.15 c " +
            "8.38 13.82 8.12 13.34 7.91 12.69 c 7.71 12.03 7.32 11.69 6.76 11.69 c 6.43 11.69 6.15 11.81 5.92 12.04 c " +
            "5.69 12.27 5.58 12.52 5.58 12.79 c 9.90 3.07 m 9.54 3.07 9.22 3.19 8.95 3.42 c 8.68 3.65 8.55 3.98 8.55 4.40 c " +
            "8.55 4.77 8.68 5.08 8.94 5.34 c 9.20 5.59 9.52 5.72 9.90 5.72 c 10.27 5.72 10.58 5.59 10.84 5.34 c " +
            "11.09 5.08 11.22 4.77 11.22 4.40 c 11.22 3.99 11.09 3.66 10.82 3.42 c 10.55 3.19 10.25 3.07 9.90 3.07 c h B ";

      /// <summary>
      /// Down variant of the help icon. Here the round outline is filled black ("0 g") and stroked
      /// in {COLOR} ("RG"), the reverse of the normal string, which strokes black ("0 G") and fills
      /// in {COLOR}. The inner figure keeps its explicit white fill ("1 1 1 rg") in both variants.
      /// </summary>
      private const String AP_HELP_D = "0 g {COLOR} RG 0 i 0.59 w 4 M 1 j 0 J []0 d  19.62 9.96 m " +
            "19.62 4.64 15.31 0.33 9.99 0.33 c 4.67 0.33 0.36 4.64 0.36 9.96 c 0.36 15.28 4.67 19.59 9.99 19.59 c " +
            "15.31 19.59 19.62 15.28 19.62 9.96 c h B 1 1 1 rg 5.58 12.79 m 5.58 13.36 5.76 13.93 6.12 14.51 c " +
            "6.48 15.09 7.01 15.57 7.70 15.95 c 8.40 16.33 9.20 16.52 10.13 16.52 c 10.99 16.52 11.75 16.36 12.40 16.04 c " +
            "13.06 15.73 13.57 15.30 13.93 14.75 c 14.29 14.21 14.47 13.61 14.47 12.97 c 14.47 12.47 14.37 12.03 14.16 11.65 c " +
            "13.96 11.27 13.71 10.94 13.43 10.67 c 13.15 10.39 12.64 9.93 11.91 9.28 c 11.71 9.09 11.54 8.93 11.42 8.79 c " +
            "11.30 8.65 11.21 8.52 11.14 8.41 c 11.09 8.29 11.04 8.18 11.01 8.06 c 10.97 7.95 10.92 7.74 10.86 7.45 c " +
            "10.74 6.84 10.39 6.53 9.80 6.53 c 9.49 6.53 9.23 6.63 9.02 6.83 c 8.81 7.03 8.71 7.33 8.71 7.73 c " +
            "8.71 8.23 8.78 8.66 8.94 9.02 c 9.09 9.39 9.30 9.71 9.56 9.98 c 9.81 10.26 10.16 10.59 10.59 10.96 c " +
            "10.97 11.30 11.25 11.55 11.42 11.72 c 11.59 11.88 11.73 12.07 11.85 12.28 c 11.96 12.49 12.02 12.71 12.02 12.96 c " +
            "12.02 13.43 11.84 13.83 11.49 14.16 c 11.14 14.48 10.68 14.64 10.13 14.64 c 9.48 14.64 9.00 14.48 8.69 14.15 c " +
            "8.38 13.82 8.12 13.34 7.91 12.69 c 7.71 12.03 7.32 11.69 6.76 11.69 c 6.43 11.69 6.15 11.81 5.92 12.04 c " +
            "5.69 12.27 5.58 12.52 5.58 12.79 c 9.90 3.07 m 9.54 3.07 9.22 3.19 8.95 3.42 c 8.68 3.65 8.55 3.98 8.55 4.40 c " +
            "8.55 4.77 8.68 5.08 8.94 5.34 c 9.20 5.59 9.52 5.72 9.90 5.72 c 10.27 5.72 10.58 5.59 10.84 5.34 c " +
            "11.09 5.08 11.22 4.77 11.22 4.40 c 11.22 3.99 11.09 3.66 10.82 3.42 c 10.55 3.19 10.25 3.07 9.90 3.07 c h B ";

      // width and height - help icon
      private const float AP_HELP_WIDTH = 20.0f, AP_HELP_HEIGHT = 20.0f;

      // appearance - insert icon
      private const String AP_INSERT_N = "0 G {COLOR} rg 0 i 0.59 w 4 M 0 j 0 J []0 d  10.01 0.33 m " +
            "0.54 0.33 l 5.27 8.35 l 10.01 16.36 l 14.74 8.35 l 19.47 0.33 l 10.01 0.33 l h B ";

      /// <summary>
      /// Down variant of the insert icon. It has the same seven-point outline as the normal string,
      /// but with fill and stroke colors swapped: the fill is black and the stroke is {COLOR}, so
      /// pressing inverts the look. "B" fills and strokes the closed path in one operator.
      /// </summary>
      private const String AP_INSERT_D = "0 g {COLOR} RG 0 i 0.59 w 4 M 0 j 0 J []0 d  10.01 0.33 m " +
            "0.54 0.33 l 5.27 8.35 l 10.01 16.36 l 14.74 8.35 l 19.47 0.33 l 10.01 0.33 l h B ";

      // width and height - insert icon
      private const float AP_INSERT_WIDTH = 20.0f, AP_INSERT_HEIGHT = 17.0f;

      // appearance - key icon
      private const String AP_KEY_N = "0 G {COLOR} rg 0 i 9.17 10.50 m 9.85 11.19 l 9.89 11.43 9.74 11.45 v 9.50 11.48 " +
            "8.97 11.35 8.61 11.77 c 8.03 12.45 10.02 14.27 8.43 15.86 c 7.18 17.11 6.21 16.52 4.78 15.96 c " +
            "4.38 16.31 3.22 16.91 1.79 15.54 c 0.42 14.11 1.02 12.95 1.37 12.55 c 0.81 11.12 0.22 10.15 1.47 8.89 c " +
            "3.06 7.31 4.88 9.30 5.56 8.72 c 5.98 8.36 5.85 7.83 5.88 7.59 c 5.90 7.44 6.14 7.47 y 6.83 8.16 l 8.85 6.13 l " +
            "9.96 6.18 l 11.19 4.95 l 11.48 3.76 l 12.46 2.78 l 13.42 2.89 l 14.19 2.12 l 13.81 1.03 l 14.28 0.55 l " +
            "16.61 0.62 l 17.30 1.30 l 17.33 2.34 l 9.17 10.50 l 3.61 13.72 m 3.27 13.37 2.76 13.32 2.48 13.61 c " +
            "2.20 13.89 2.25 14.40 2.59 14.74 c 2.93 15.08 3.44 15.13 3.72 14.85 c 4.01 14.57 3.96 14.06 3.61 13.72 c " +
            "h f 0.59 w 4 M 1 j 0 J []0 d  9.17 10.50 m 9.85 11.19 l 9.89 11.43 9.74 11.45 v 9.50 11.48 " +
            "8.97 11.35 8.61 11.77 c 8.03 12.45 10.02 14.27 8.43 15.86 c 7.18 17.11 6.21 16.52 4.78 15.96 c " +
            "4.38 16.31 3.22 16.91 1.79 15.54 c 0.42 14.11 1.02 12.95 1.37 12.55 c 0.81 11.12 0.22 10.15 1.47 8.89 c " +
            "3.06 7.31 4.88 9.30 5.56 8.72 c 5.98 8.36 5.85 7.83 5.88 7.59 c 5.90 7.44 6.14 7.47 y 6.83 8.16 l 8.85 6.13 l " +
            "9.96 6.18 l 11.19 4.95 l 11.48 3.76 l 12.46 2.78 l 13.42 2.89 l 14.19 2.12 l 13.81 1.03 l 14.28 0.55 l " +
            "16.61 0.62 l 17.30 1.30 l 17.33 2.34 l 9.17 10.50 l 3.61 13.72 m 3.27 13.37 2.76 13.32 2.48 13.61 c " +
            "2.20 13.89 2.25 14.40 2.59 14.74 c 2.93 15.08 3.44 15.13 3.72 14.85 c 4.01 14.57 3.96 14.06 3.61 13.72 c " +
            "h S {COLOR} RG 9.26 9.04 m 8.88 8.66 l 16.55 0.99 l 16.93 1.36 l 9.26 9.04 l h f ";

      /// <summary>
      /// Down variant of the key icon. The normal string fills the body in {COLOR}, strokes it
      /// black and then fills the narrow bar in {COLOR}. This one fills the body black, strokes it
      /// in {COLOR} and, after "0 G", fills the bar with the still-black fill color. In both
      /// strings the figures are built twice: once for "f" (fill) and once for "S" (stroke).
      /// </summary>
      private const String AP_KEY_D = "0 g {COLOR} RG 0 i 9.17 10.50 m 9.85 11.19 l 9.89 11.43 9.74 11.45 v 9.50 11.48 " +
            "8.97 11.35 8.61 11.77 c 8.03 12.45 10.02 14.27 8.43 15.86 c 7.18 17.11 6.21 16.52 4.78 15.96 c " +
            "4.38 16.31 3.22 16.91 1.79 15.54 c 0.42 14.11 1.02 12.95 1.37 12.55 c 0.81 11.12 0.22 10.15 1.47 8.89 c " +
            "3.06 7.31 4.88 9.30 5.56 8.72 c 5.98 8.36 5.85 7.83 5.88 7.59 c 5.90 7.44 6.14 7.47 y 6.83 8.16 l 8.85 6.13 l " +
            "9.96 6.18 l 11.19 4.95 l 11.48 3.76 l 12.46 2.78 l 13.42 2.89 l 14.19 2.12 l 13.81 1.03 l 14.28 0.55 l " +
            "16.61 0.62 l 17.30 1.30 l 17.33 2.34 l 9.17 10.50 l 3.61 13.72 m 3.27 13.37 2.76 13.32 2.48 13.61 c " +
            "2.20 13.89 2.25 14.40 2.59 14.74 c 2.93 15.08 3.44 15.13 3.72 14.85 c 4.01 14.57 3.96 14.06 3.61 13.72 c " +
            "h f 0.59 w 4 M 1 j 0 J []0 d  9.17 10.50 m 9.85 11.19 l 9.89 11.43 9.74 11.45 v 9.50 11.48 " +
            "8.97 11.35 8.61 11.77 c 8.03 12.45 10.02 14.27 8.43 15.86 c 7.18 17.11 6.21 16.52 4.78 15.96 c " +
            "4.38 16.31 3.22 16.91 1.79 15.54 c 0.42 14.11 1.02 12.95 1.37 12.55 c 0.81 11.12 0.22 10.15 1.47 8.89 c " +
            "3.06 7.31 4.88 9.30 5.56 8.72 c 5.98 8.36 5.85 7.83 5.88 7.59 c 5.90 7.44 6.14 7.47 y 6.83 8.16 l 8.85 6.13 l " +
            "9.96 6.18 l 11.19 4.95 l 11.48 3.76 l 12.46 2.78 l 13.42 2.89 l 14.19 2.12 l 13.81 1.03 l 14.28 0.55 l " +
            "16.61 0.62 l 17.30 1.30 l 17.33 2.34 l 9.17 10.50 l 3.61 13.72 m 3.27 13.37 2.76 13.32 2.48 13.61 c " +
            "2.20 13.89 2.25 14.40 2.59 14.74 c 2.93 15.08 3.44 15.13 3.72 14.85 c 4.01 14.57 3.96 14.06 3.61 13.72 c " +
            "h S 0 G 9.26 9.04 m 8.88 8.66 l 16.55 0.99 l 16.93 1.36 l 9.26 9.04 l h f ";

      // width and height - key icon
      private const float AP_KEY_WIDTH = 18.0f, AP_KEY_HEIGHT = 17.0f;

      // appearance - newparagraph icon
      private const String AP_NEWPARAGRAPH_N = "0 G {COLOR} rg 0 i 0.58 w 4 M 0 j 0 J []0 d  6.49 8.83 m " +
            "0.58 8.83 l 3.53 14.10 l 6.49 19.37 l 9.44 14.10 l 12.39 8.83 l 6.49 8.83 l h B " +
            "{COLOR} RG 0.97 0.12 m 0.97 7.13 l 2.77 7.13 l 4.18 4.56 l 4.58 3.82 4.98 2.95 5.29 2.16 c " +
            "5.31 2.16 l 5.22 3.08 5.19 4.03 5.19 5.09 c 5.19 7.13 l 6.60 7.13 l 6.60 0.12 l 4.99 0.12 l " +
            "3.54 2.82 l 3.13 3.58 2.68 4.48 2.36 5.30 c 2.32 5.30 l 2.37 4.36 2.39 3.37 2.39 2.23 c " +
            "2.39 0.12 l 0.97 0.12 l h f 7.93 7.03 m 8.41 7.12 9.07 7.18 10.01 7.18 c 10.96 7.18 11.64 6.99 12.10 6.61 c " +
            "12.53 6.26 12.81 5.68 12.81 5.00 c 12.81 4.30 12.60 3.72 12.20 3.33 c 11.67 2.83 10.89 2.60 9.98 2.60 c " +
            "9.78 2.60 9.60 2.61 9.46 2.64 c 9.46 0.12 l 7.93 0.12 l 7.93 7.03 l 9.46 3.85 m 9.59 3.82 9.75 3.81 9.97 3.81 c " +
            "10.79 3.81 11.29 4.24 11.29 4.94 c 11.29 5.59 10.87 5.97 10.09 5.97 c 9.78 5.97 9.57 5.95 9.46 5.92 c 9.46 3.85 l h f ";

      /// <summary>
      /// Down variant of the new-paragraph icon. The triangle is filled black and stroked in
      /// {COLOR}. The figures after "0 G" are filled with the current fill color, black. In the
      /// normal string those same figures take {COLOR} as their fill.
      /// </summary>
      private const String AP_NEWPARAGRAPH_D = "0 g {COLOR} RG 0 i 0.58 w 4 M 0 j 0 J []0 d  6.49 8.83 m " +
            "0.58 8.83 l 3.53 14.10 l 6.49 19.37 l 9.44 14.10 l 12.39 8.83 l 6.49 8.83 l h B " +
            "0 G 0.97 0.12 m 0.97 7.13 l 2.77 7.13 l 4.18 4.56 l 4.58 3.82 4.98 2.95 5.29 2.16 c " +
            "5.31 2.16 l 5.22 3.08 5.19 4.03 5.19 5.09 c 5.19 7.13 l 6.60 7.13 l 6.60 0.12 l 4.99 0.12 l " +
            "3.54 2.82 l 3.13 3.58 2.68 4.48 2.36 5.30 c 2.32 5.30 l 2.37 4.36 2.39 3.37 2.39 2.23 c " +
            "2.39 0.12 l 0.97 0.12 l h f 7.93 7.03 m 8.41 7.12 9.07 7.18 10.01 7.18 c 10.96 7.18 11.64 6.99 12.10 6.61 c " +
            "12.53 6.26 12.81 5.68 12.81 5.00 c 12.81 4.30 12.60 3.72 12.20 3.33 c 11.67 2.83 10.89 2.60 9.98 2.60 c " +
            "9.78 2.60 9.60 2.61 9.46 2.64 c 9.46 0.12 l 7.93 0.12 l 7.93 7.03 l 9.46 3.85 m 9.59 3.82 9.75 3.81 9.97 3.81 c " +
            "10.79 3.81 11.29 4.24 11.29 4.94 c 11.29 5.59 10.87 5.97 10.09 5.97 c 9.78 5.97 9.57 5.95 9.46 5.92 c 9.46 3.85 l h f ";

      // width and height - newparagraph icon
      private const float AP_NEWPARAGRAPH_WIDTH = 13.0f, AP_NEWPARAGRAPH_HEIGHT = 20.0f;

      // appearance - note icon
      private const String AP_NOTE_N = "0 G {COLOR} rg 0 i 0.61 w 4 M 0 j 0 J []0 d  11.28 0.54 m " +
            "11.70 0.88 11.65 7.15 y 17.69 6.79 17.53 6.54 v 17.44 6.41 11.07 0.36 11.28 0.54 c h B 10.97 0.41 m " +
            "11.48 0.41 11.80 1.25 11.79 2.30 c 11.78 3.98 11.79 5.98 y 14.71 5.98 16.36 6.00 v 17.11 6.00 17.61 6.41 " +
            "17.62 6.84 c 17.62 8.26 17.62 19.65 y 0.38 19.65 l 0.38 0.40 l 10.97 0.42 l B 0 g 4.36 15.91 m " +
            "4.23 15.91 4.12 15.75 4.12 15.55 c 4.12 15.36 4.23 15.20 4.36 15.20 c 13.79 15.20 l 13.92 15.20 " +
            "14.03 15.36 14.03 15.55 c 14.03 15.75 13.92 15.91 13.79 15.91 c 4.36 15.91 l h f 4.36 12.16 m " +
            "4.23 12.16 4.12 12.00 4.12 11.81 c 4.12 11.61 4.23 11.45 4.36 11.45 c 13.79 11.45 l 13.92 11.45 " +
            "14.03 11.61 14.03 11.81 c 14.03 12.00 13.92 12.16 13.79 12.16 c 4.36 12.16 l h f 4.36 8.41 m " +
            "4.23 8.41 4.12 8.25 4.12 8.06 c 4.12 7.86 4.23 7.70 4.36 7.70 c 11.27 7.70 l 11.41 7.70 " +
            "11.51 7.86 11.51 8.06 c 11.51 8.25 11.41 8.41 11.27 8.41 c 4.36 8.41 l h f ";

      /// <summary>
      /// Down variant of the note icon. The body is filled black and stroked in {COLOR}, and the
      /// three bars that follow switch the fill to {COLOR} ("{COLOR} rg"). The normal string
      /// instead fills the body in {COLOR} and the bars black ("0 g").
      /// </summary>
      private const String AP_NOTE_D = "0 g {COLOR} RG 0 i 0.61 w 4 M 0 j 0 J []0 d  11.28 0.54 m " +
            "11.70 0.88 11.65 7.15 y 17.69 6.79 17.53 6.54 v 17.44 6.41 11.07 0.36 11.28 0.54 c h B 10.97 0.41 m " +
            "11.48 0.41 11.80 1.25 11.79 2.30 c 11.78 3.98 11.79 5.98 y 14.71 5.98 16.36 6.00 v 17.11 6.00 17.61 6.41 " +
            "17.62 6.84 c 17.62 8.26 17.62 19.65 y 0.38 19.65 l 0.38 0.40 l 10.97 0.42 l B {COLOR} rg 4.36 15.91 m " +
            "4.23 15.91 4.12 15.75 4.12 15.55 c 4.12 15.36 4.23 15.20 4.36 15.20 c 13.79 15.20 l 13.92 15.20 " +
            "14.03 15.36 14.03 15.55 c 14.03 15.75 13.92 15.91 13.79 15.91 c 4.36 15.91 l h f 4.36 12.16 m " +
            "4.23 12.16 4.12 12.00 4.12 11.81 c 4.12 11.61 4.23 11.45 4.36 11.45 c 13.79 11.45 l 13.92 11.45 " +
            "14.03 11.61 14.03 11.81 c 14.03 12.00 13.92 12.16 13.79 12.16 c 4.36 12.16 l h f 4.36 8.41 m " +
            "4.23 8.41 4.12 8.25 4.12 8.06 c 4.12 7.86 4.23 7.70 4.36 7.70 c 11.27 7.70 l 11.41 7.70 " +
            "11.51 7.86 11.51 8.06 c 11.51 8.25 11.41 8.41 11.27 8.41 c 4.36 8.41 l h f ";

      // width and height - note icon
      private const float AP_NOTE_WIDTH = 18.0f, AP_NOTE_HEIGHT = 20.0f;

      // appearance - paragraph icon
      private const String AP_PARAGRAPH_N = "0 G {COLOR} rg 0 i 0.59 w 4 M 1 j 0 J []0 d  0.52 14.81 m " +
            "1.36 19.69 6.83 19.71 10.61 19.43 c 10.61 13.02 10.61 6.73 10.61 0.37 c 10.14 0.37 9.67 0.37 9.01 0.37 c " +
            "9.01 6.24 9.01 11.54 9.01 17.78 c 8.32 17.78 7.86 17.78 7.20 17.78 c 7.20 11.92 7.20 6.19 7.20 0.37 c " +
            "6.69 0.37 6.25 0.37 5.65 0.37 c 5.65 3.29 5.65 5.79 5.65 8.77 c 2.43 8.63 -0.03 11.59 0.52 14.81 c h B ";

      /// <summary>
      /// Down variant of the paragraph icon: a single closed figure filled black and stroked in
      /// {COLOR}. Its coordinates stay inside the 11 by 20 size given below, apart from one curve
      /// control value of -0.03.
      /// </summary>
      private const String AP_PARAGRAPH_D = "0 g {COLOR} RG 0 i 0.59 w 4 M 1 j 0 J []0 d  0.52 14.81 m " +
            "1.36 19.69 6.83 19.71 10.61 19.43 c 10.61 13.02 10.61 6.73 10.61 0.37 c 10.14 0.37 9.67 0.37 9.01 0.37 c " +
            "9.01 6.24 9.01 11.54 9.01 17.78 c 8.32 17.78 7.86 17.78 7.20 17.78 c 7.20 11.92 7.20 6.19 7.20 0.37 c " +
            "6.69 0.37 6.25 0.37 5.65 0.37 c 5.65 3.29 5.65 5.79 5.65 8.77 c 2.43 8.63 -0.03 11.59 0.52 14.81 c h B ";

      // width and height - paragraph icon
      private const float AP_PARAGRAPH_WIDTH = 11.0f, AP_PARAGRAPH_HEIGHT = 20.0f;


      // appearance - checkmark icon
      private const String AP_CHECKMARK_N = "{COLOR} rg 0 i 15.30 16.62 m 9.51 12.17 6.22 5.87 5.96 5.56 c " +
            "5.77 6.06 4.79 8.89 4.73 9.92 c 2.99 9.02 0.31 8.84 y 3.28 5.03 5.87 0.30 v 6.02 0.32 7.64 7.10 18.65 13.45 c " +
            "16.32 15.02 15.26 16.59 15.30 16.62 c h f " +
            "0 G 0.61 w 4 M 1 j 0 J []0 d  15.30 16.62 m 9.51 12.17 6.22 5.87 5.96 5.56 c " +
            "5.77 6.06 4.79 8.89 4.73 9.92 c 2.99 9.02 0.31 8.84 y 3.28 5.03 5.87 0.30 v 6.02 0.32 7.64 7.10 18.65 13.45 c " +
            "16.32 15.02 15.26 16.59 15.30 16.62 c h S ";

      /// <summary>
      /// Same operators and coordinates as AP_CHECKMARK_N, so pressing does not change the look.
      /// The shape is first filled in {COLOR} with "f" and then rebuilt and stroked black with "S"
      /// at width 0.61, so the outline lies on top of the fill.
      /// </summary>
      private const String AP_CHECKMARK_D = "{COLOR} rg 0 i 15.30 16.62 m 9.51 12.17 6.22 5.87 5.96 5.56 c " +
            "5.77 6.06 4.79 8.89 4.73 9.92 c 2.99 9.02 0.31 8.84 y 3.28 5.03 5.87 0.30 v 6.02 0.32 7.64 7.10 18.65 13.45 c " +
            "16.32 15.02 15.26 16.59 15.30 16.62 c h f " +
            "0 G 0.61 w 4 M 1 j 0 J []0 d  15.30 16.62 m 9.51 12.17 6.22 5.87 5.96 5.56 c " +
            "5.77 6.06 4.79 8.89 4.73 9.92 c 2.99 9.02 0.31 8.84 y 3.28 5.03 5.87 0.30 v 6.02 0.32 7.64 7.10 18.65 13.45 c " +
            "16.32 15.02 15.26 16.59 15.30 16.62 c h S ";

      // width and height - checkmark icon
      private const float AP_CHECKMARK_WIDTH = 19.0f, AP_CHECKMARK_HEIGHT = 17.0f;


      // appearance - circle icon
      private const String AP_CIRCLE_N = "{COLOR} rg 0 i 9.97 19.59 m " +
            "4.68 19.59 0.40 15.28 0.40 9.97 c 0.40 4.66 4.68 0.36 9.97 0.36 c " +
            "15.26 0.36 19.55 4.66 19.55 9.97 c 19.55 15.28 15.26 19.59 9.97 19.59 c 9.97 3.40 m " +
            "6.36 3.40 3.42 6.34 3.42 9.97 c 3.42 13.60 6.36 16.55 9.97 16.55 c " +
            "13.59 16.55 16.52 13.60 16.52 9.97 c 16.52 6.34 13.59 3.40 9.97 3.40 c h f " +
            "0 G 0.60 w 4 M 1 j 0 J []0 d  9.97 19.59 m 4.68 19.59 0.40 15.28 0.40 9.97 c " +
            "0.40 4.66 4.68 0.36 9.97 0.36 c 15.26 0.36 19.55 4.66 19.55 9.97 c 19.55 15.28 15.26 19.59 9.97 19.59 c " +
            "9.97 3.40 m 6.36 3.40 3.42 6.34 3.42 9.97 c 3.42 13.60 6.36 16.55 9.97 16.55 c " +
            "13.59 16.55 16.52 13.60 16.52 9.97 c 16.52 6.34 13.59 3.40 9.97 3.40 c h S ";

      /// <summary>
      /// Same content as AP_CIRCLE_N. It has two subpaths: the outer one runs from the top through
      /// the left side, and the inner one runs from the bottom through the left side, so they turn
      /// in opposite directions. Under the nonzero rule used by "f", this leaves the inner disc
      /// unfilled, giving a ring that is then stroked black.
      /// </summary>
      private const String AP_CIRCLE_D = "{COLOR} rg 0 i 9.97 19.59 m " +
            "4.68 19.59 0.40 15.28 0.40 9.97 c 0.40 4.66 4.68 0.36 9.97 0.36 c " +
            "15.26 0.36 19.55 4.66 19.55 9.97 c 19.55 15.28 15.26 19.59 9.97 19.59 c 9.97 3.40 m " +
            "6.36 3.40 3.42 6.34 3.42 9.97 c 3.42 13.60 6.36 16.55 9.97 16.55 c " +
            "13.59 16.55 16.52 13.60 16.52 9.97 c 16.52 6.34 13.59 3.40 9.97 3.40 c h f " +
            "0 G 0.60 w 4 M 1 j 0 J []0 d  9.97 19.59 m 4.68 19.59 0.40 15.28 0.40 9.97 c " +
            "0.40 4.66 4.68 0.36 9.97 0.36 c 15.26 0.36 19.55 4.66 19.55 9.97 c 19.55 15.28 15.26 19.59 9.97 19.59 c " +
            "9.97 3.40 m 6.36 3.40 3.42 6.34 3.42 9.97 c 3.42 13.60 6.36 16.55 9.97 16.55 c " +
            "13.59 16.55 16.52 13.60 16.52 9.97 c 16.52 6.34 13.59 3.40 9.97 3.40 c h S ";

      // width and height - circle icon
      private const float AP_CIRCLE_WIDTH = 20.0f, AP_CIRCLE_HEIGHT = 20.0f;

      // appearance - cross icon
      private const String AP_CROSS_N = "{COLOR} rg 0 i 19.49 17.40 m 17.46 19.43 l 9.98 11.96 l 2.57 19.38 l " +
            "0.54 17.35 l 7.95 9.93 l 0.53 2.51 l 2.56 0.48 l 9.98 7.90 l 17.45 0.43 l 19.48 2.46 l 12.01 9.93 l " +
            "19.49 17.40 l h f 0 G 0.59 w 4 M 0 j 0 J []0 d  19.49 17.40 m 17.46 19.43 l 9.98 11.96 l 2.57 19.38 l " +
            "0.54 17.35 l 7.95 9.93 l 0.53 2.51 l 2.56 0.48 l 9.98 7.90 l 17.45 0.43 l 19.48 2.46 l 12.01 9.93 l " +
            "19.49 17.40 l h S ";

      /// <summary>
      /// Same content as AP_CROSS_N: a twelve-vertex outline filled in {COLOR} and then stroked
      /// black at 0.59. The renderer's Cross branch passes the same vertices to AddLines.
      /// </summary>
      private const String AP_CROSS_D = "{COLOR} rg 0 i 19.49 17.40 m 17.46 19.43 l 9.98 11.96 l 2.57 19.38 l " +
            "0.54 17.35 l 7.95 9.93 l 0.53 2.51 l 2.56 0.48 l 9.98 7.90 l 17.45 0.43 l 19.48 2.46 l 12.01 9.93 l " +
            "19.49 17.40 l h f 0 G 0.59 w 4 M 0 j 0 J []0 d  19.49 17.40 m 17.46 19.43 l 9.98 11.96 l 2.57 19.38 l " +
            "0.54 17.35 l 7.95 9.93 l 0.53 2.51 l 2.56 0.48 l 9.98 7.90 l 17.45 0.43 l 19.48 2.46 l 12.01 9.93 l " +
            "19.49 17.40 l h S ";

      // width and height - cross icon
      private const float AP_CROSS_WIDTH = 20.0f, AP_CROSS_HEIGHT = 20.0f;

      // appearance - rightarrow icon
      private const String AP_RIGHTARROW_N = "{COLOR} rg 0 i 12.89 13.65 m 9.12 13.65 l 14.45 8.32 l " +
            "0.34 8.32 l 0.34 5.65 l 14.45 5.65 l 9.12 0.31 l 12.89 0.31 l 19.56 6.98 l 12.89 13.65 l h f " +
            "0 G 0.59 w 4 M 0 j 0 J []0 d  12.89 13.65 m 9.12 13.65 l 14.45 8.32 l " +
            "0.34 8.32 l 0.34 5.65 l 14.45 5.65 l 9.12 0.31 l 12.89 0.31 l 19.56 6.98 l 12.89 13.65 l h S ";

      /// <summary>
      /// Same content as AP_RIGHTARROW_N: nine vertices whose highest y, 13.65, fits the 14-unit
      /// height below. The outline is filled in {COLOR} and then stroked black.
      /// </summary>
      private const String AP_RIGHTARROW_D = "{COLOR} rg 0 i 12.89 13.65 m 9.12 13.65 l 14.45 8.32 l " +
            "0.34 8.32 l 0.34 5.65 l 14.45 5.65 l 9.12 0.31 l 12.89 0.31 l 19.56 6.98 l 12.89 13.65 l h f " +
            "0 G 0.59 w 4 M 0 j 0 J []0 d  12.89 13.65 m 9.12 13.65 l 14.45 8.32 l " +
            "0.34 8.32 l 0.34 5.65 l 14.45 5.65 l 9.12 0.31 l 12.89 0.31 l 19.56 6.98 l 12.89 13.65 l h S ";

      // width and height - rightarrow icon
      private const float AP_RIGHTARROW_WIDTH = 20.0f, AP_RIGHTARROW_HEIGHT = 14.0f;

      // appearance - rightpointer icon
      private const String AP_RIGHTPOINTER_N = "{COLOR} rg 0 i 19.17 8.42 m 0.61 16.25 l 3.93 8.42 l 0.61 0.59 l " +
            "19.17 8.42 l h f 0 G 0.59 w 4 M 0 j 0 J []0 d  19.17 8.42 m 0.61 16.25 l " +
            "3.93 8.42 l 0.61 0.59 l 19.17 8.42 l h S ";

      /// <summary>
      /// Same content as AP_RIGHTPOINTER_N: a four-vertex shape that reaches y 16.25 inside the
      /// 17-unit height, filled in {COLOR} and then stroked black.
      /// </summary>
      private const String AP_RIGHTPOINTER_D = "{COLOR} rg 0 i 19.17 8.42 m 0.61 16.25 l 3.93 8.42 l 0.61 0.59 l " +
            "19.17 8.42 l h f 0 G 0.59 w 4 M 0 j 0 J []0 d  19.17 8.42 m 0.61 16.25 l " +
            "3.93 8.42 l 0.61 0.59 l 19.17 8.42 l h S ";

      // width and height - rightpointer icon
      private const float AP_RIGHTPOINTER_WIDTH = 20.0f, AP_RIGHTPOINTER_HEIGHT = 17.0f;

      // appearance - star icon
      private const String AP_STAR_N = "0 G {COLOR} rg 0 i 0.59 w 4 M 1 j 0 J []0 d  9.96 18.61 m " +
            "12.93 12.60 l 19.56 11.64 l 14.76 6.96 l 15.89 0.36 l 9.96 3.47 l 4.04 0.36 l 5.17 6.96 l 0.37 11.64 l " +
            "7.00 12.60 l 9.96 18.61 l h B ";

      /// <summary>
      /// Same content as AP_STAR_N. Unlike the icons above it, it uses the single "B" operator,
      /// which fills in {COLOR} and strokes black ("0 G") in one step.
      /// </summary>
      private const String AP_STAR_D = "0 G {COLOR} rg 0 i 0.59 w 4 M 1 j 0 J []0 d  9.96 18.61 m " +
            "12.93 12.60 l 19.56 11.64 l 14.76 6.96 l 15.89 0.36 l 9.96 3.47 l 4.04 0.36 l 5.17 6.96 l 0.37 11.64 l " +
            "7.00 12.60 l 9.96 18.61 l h B ";

      // width and height - star icon
      private const float AP_STAR_WIDTH = 20.0f, AP_STAR_HEIGHT = 19.0f;

      // appearance - uparrow icon
      private const String AP_UPARROW_N = "0 G {COLOR} rg 0 i 0.59 w 4 M 1 j 0 J []0 d  0.42 7.29 m " +
            "9.38 19.64 l 18.59 7.29 l 12.75 7.84 l 12.75 0.36 l 6.13 0.36 l 6.13 7.84 l 0.42 7.29 l h B ";

      /// <summary>
      /// Same content as AP_UPARROW_N: seven vertices filled in {COLOR} and stroked black with "B".
      /// </summary>
      private const String AP_UPARROW_D = "0 G {COLOR} rg 0 i 0.59 w 4 M 1 j 0 J []0 d  0.42 7.29 m " +
            "9.38 19.64 l 18.59 7.29 l 12.75 7.84 l 12.75 0.36 l 6.13 0.36 l 6.13 7.84 l 0.42 7.29 l h B ";

      // width and height - uparrow icon
      private const float AP_UPARROW_WIDTH = 19.0f, AP_UPARROW_HEIGHT = 20.0f;

      // appearance - uplefarrow icon
      private const String AP_UPLEFTARROW_N = "0 G {COLOR} rg 0 i 0.59 w 4 M 1 j 0 J []0 d  2.93 1.36 m " +
            "0.41 16.55 l 15.78 14.20 l 11.25 10.47 l 16.61 5.11 l 11.93 0.43 l 6.57 5.79 l 2.93 1.36 l h B ";

      /// <summary>
      /// Same content as AP_UPLEFTARROW_N: seven vertices filled and stroked in one "B", within the
      /// 17 by 17 size below.
      /// </summary>
      private const String AP_UPLEFTARROW_D = "0 G {COLOR} rg 0 i 0.59 w 4 M 1 j 0 J []0 d  2.93 1.36 m " +
            "0.41 16.55 l 15.78 14.20 l 11.25 10.47 l 16.61 5.11 l 11.93 0.43 l 6.57 5.79 l 2.93 1.36 l h B ";

      // width and height - uplefarrow icon
      private const float AP_UPLEFTARROW_WIDTH = 17.0f, AP_UPLEFTARROW_HEIGHT = 17.0f;

      // variables
      private bool m_bOpen;
      /// <summary>
      /// Icon name, or null when the dictionary holds no name object. When it is null, RebuildData
      /// removes the Name key but still draws the Note icon.
      /// </summary>
      private String m_sName;
      /// <summary>
      /// State text. ParseData fills it with a default when the dictionary has none, so it can be
      /// non-null even though no State key was stored.
      /// </summary>
      private String m_sState;
      /// <summary>
      /// State model text. Null marks an ordinary reply, Marked a marked object, and any other
      /// value a status entry.
      /// </summary>
      private String m_sStateModel;
      /// <summary>
      /// Result of the rich text's BuildDefaultStyle, cached at the last RebuildData. It is null
      /// before any rebuild and when there is no rich text.
      /// </summary>
      private String m_sDefaultStyle;

      // accessors
      public override AnnotationTypeEnu TYPE
      {
         // Fixed kind for every instance, whatever the Subtype entry in the dictionary says.
         get { return AnnotationTypeEnu.Text; }
      }

      // constructors
      internal AnnotationText( Page pParent, PDFDictionary pDict ) : base( pParent, pDict ) { }

      /// <summary>
      /// Constructor for creating a new Annotation
      /// </summary>
      internal AnnotationText( Page pParent ) : base( pParent ) { }

      /// <summary>
      /// Plain field access. Setting it does not touch the dictionary until RebuildData writes or
      /// removes the Open key.
      /// </summary>
      public bool Open
      {
         get { return m_bOpen; }
         set { m_bOpen = value; }
      }

      /// <summary>
      /// A new name changes the icon and the box size only at the next RebuildData or draw, because
      /// both switches on m_sName run there.
      /// </summary>
      public String Name
      {
         get { return m_sName; }
         set { m_sName = value; }
      }

      /// <summary>
      /// Stored as given. SetInReplyTo copies the current value into the contents or subject, so it
      /// must be set before the annotation is attached as a reply for those texts to show it.
      /// </summary>
      public String State
      {
         get { return m_sState; }
         set { m_sState = value; }
      }

      /// <summary>
      /// Null, Marked or any other value: each changes how SetInReplyTo, BuildInReplyTo and
      /// IsStatusMarkup treat this annotation.
      /// </summary>
      public String StateModel
      {
         get { return m_sStateModel; }
         set { m_sStateModel = value; }
      }

      //it doesn't need a RectangleF because it determines its size from its name
      public BBPointF PointF
      {
         // Exposes only the corner of the box. The size is not part of this property because
         // RebuildData derives it from the icon name.
         get { return m_rRectBox.Location; }
         // Always sets the Comment icon size of 20 by 18, whatever Name holds. The next
         // RebuildData or renderer draw replaces width and height with the chosen icon's, for
         // example 18 by 20 for Note.
         set { m_rRectBox = new BBRectangleF( value.X, value.Y, AP_COMMENTS_WIDTH, AP_COMMENTS_HEIGHT ); }
      }

      /// <summary>
      /// A null argument fails the type test and returns false. A text annotation with a null
      /// StateModel, meaning a plain reply, also returns false, so only marked or status
      /// annotations count.
      /// </summary>
      public static bool IsStatusMarkup( Annotation ann )
      {
         return ann is AnnotationText && ((AnnotationText) ann).StateModel != null;
      }

      /// <summary>
      /// Each of the four keys this class owns goes through GetDataItem before the base runs. The
      /// string returned is whatever the base method produces.
      /// </summary>
      internal override String GetData( PDFDictionary pDict, GetDataFlgs pGetDataFlgs )
      {
         GetDataItem( pDict, KEY_OPEN );
         GetDataItem( pDict, KEY_NAME );
         GetDataItem( pDict, KEY_STATEMODEL );
         GetDataItem( pDict, KEY_STATE );

         return base.GetData( pDict, pGetDataFlgs );
      }

      /// <summary>
      /// Mirrors GetData: this class's four keys go through SetDataItem first, then the base
      /// handles its own keys.
      /// </summary>
      internal override void SetData( PDFDictionary pDict )
      {
         SetDataItem( pDict, KEY_OPEN );
         SetDataItem( pDict, KEY_NAME );
         SetDataItem( pDict, KEY_STATEMODEL );
         SetDataItem( pDict, KEY_STATE );

         base.SetData( pDict );
      }

      /// <summary>
      /// Scales only the offset of the box corner from the group's corner and then shifts it; width
      /// and height are left alone because the icon fixes them. Example: box X 100, group X 50,
      /// scale 2 and offset 10 give (100 - 50) * 2 + 10 + 50 = 160.
      /// </summary>
      public override void MoveToBoundingBox( BBRectangleF pGroupBox, float pOffsetX, float pOffsetY, float pScaleX, float pScaleY, bool pScaleProperties = false )
      {
         // compute the new position
         BBPointF pNew = new BBPointF( ((m_rRectBox.X - pGroupBox.X) * pScaleX) + pOffsetX + pGroupBox.X,
                                       ((m_rRectBox.Y - pGroupBox.Y) * pScaleY) + pOffsetY + pGroupBox.Y);


         // pMoveGroupCenter is passed as true, so a grouped parent also moves its group center by
         // the same amount as the box.
         MoveTo( pNew, false, true );
      }

      /// <summary>
      /// Hands the point straight to MoveToAdjustRotation.
      /// </summary>
      public override void PositionNormalized( BBPointF pPoint, bool pMultiSelect )
      {
         MoveToAdjustRotation( pPoint );
      }

      /// <summary>
      /// Moves the box corner to BBPointF.Empty whatever pOriginalRotation is, going through MoveTo
      /// so the dictionary and fields are updated together.
      /// </summary>
      public override void Normalize( int pOriginalRotation, bool pMultiSelect )
      {
         MoveTo( BBPointF.Empty, false, true );
      }

      /// <summary>
      /// Moves the annotation by rewriting the Rect entry in the dictionary and then re-parsing,
      /// rather than editing m_rRectBox, so the stored PDF data and the fields agree afterwards.
      /// </summary>
      public override void MoveTo( BBPointF pPoint, bool pMultiSelect, bool pMoveGroupCenter )
      {
         Edit();

         // compute the change in position
         float fDiffX = m_rRectBox.X - pPoint.X;
         // The delta is old minus new, so subtracting it from the center moves the center the same
         // way as the box. Example: old X 100 and new X 120 give -20, and the center X grows by
         // 20.
         float fDiffY = m_rRectBox.Y - pPoint.Y;

         // ajust the group center if needed
         if ( pMoveGroupCenter && IsGroupedParent )
            m_pGroupCenter = new BBPointF( m_pGroupCenter.X - fDiffX, m_pGroupCenter.Y - fDiffY );

         // Wraps the Rect array read from the dictionary, so the move acts on the stored data
         // rather than on the cached box.
         DradeZa.PDFTypes.Extended.PDFRectangle oRect = new DradeZa.PDFTypes.Extended.PDFRectangle( m_oDoc, m_oDict[KEY_RECT] as PDFArray );

         // Scaling by UserUnit before MoveTo, and by its reciprocal afterwards, means pPoint is
         // applied in the scaled space while the array written back returns to the unscaled units.
         oRect.ScaleBy( this.UserUnit );

         oRect.MoveTo( pPoint );

         oRect.ScaleBy( 1 / this.UserUnit );

         m_oDict[KEY_RECT] = oRect.PDFArray;

         // ParseData reads the fields back from the updated dictionary without building streams.
         // Rebuild follows, so the re-parsed position is already in the fields when the rebuild
         // runs.
         ParseData( false, true );
         Rebuild();
      }

      /// <summary>
      /// Grouped parents use the base behaviour. A single annotation converts its box corner
      /// between page coordinates and flipped-axis layout coordinates.
      /// </summary>
      public override BBPointF LayoutLocation
      {
         get
         {
            if (IsGroupedParent)
            {
               return base.LayoutLocation;
            }
            else
            {
               // The page offset is removed before the axis flip. The setter applies the two
               // conversions in reverse order, with the flag flipped, and adds the offset back
               // last.
               BBPointF pointWithoutPageOffset = m_oPage.RemovePageOffset(m_rRectBox.Location);
               return m_oPage.ConvertPointToFlippedAxis(pointWithoutPageOffset, false);
            }
         }
         set
         {
            if( IsGroupedParent )
            {
               base.LayoutLocation = value;
            }
            else
            {
               BBPointF pointWithPageOffset = m_oPage.ConvertPointToFlippedAxis( value, true );
               // Only the location of the cached box changes. The size stays as the last rebuild
               // or draw left it.
               m_rRectBox.Location = m_oPage.AddPageOffset( pointWithPageOffset );
            }
         }
      }

      /// <summary>
      /// A non-grouped text annotation reports an empty size and ignores assignments, because its
      /// size comes from the icon. This matches SupportedProperties, which lists LayoutLocation but
      /// no size property.
      /// </summary>
      public override BBSizeF LayoutSize
      {
         get
         {
            return IsGroupedParent ?
               base.LayoutSize :
               BBSizeF.Empty;
         }
         set
         {
            if (IsGroupedParent)
            {
               base.LayoutSize = value;
            }
         }
      }

      /// <summary>
      /// Returns the value cached by the last RebuildData instead of building a style on every
      /// read. It is null until the first rebuild.
      /// </summary>
      protected override String RichTextDefaultStyle
      {
         get { return m_sDefaultStyle; }
      }

      /// <summary>
      /// The base parse runs first so inherited state is in place. The four entries of this class
      /// are then each resolved through m_oDoc.GetXRefItem and type-checked with as, so a value of
      /// the wrong type counts as absent.
      /// </summary>
      protected override void ParseData( bool pBuildStreams, bool pApplyUserUnitScale )
      {
         // always call base method first
         base.ParseData( pBuildStreams, pApplyUserUnitScale );

         // A missing value or one that is not a PDFBool sets the flag to false rather than keeping
         // the previous value.
         PDFBool bOpen = m_oDoc.GetXRefItem( m_oDict[KEY_OPEN] ) as PDFBool;

         if ( bOpen != null )
            m_bOpen = bOpen.Value;
         else
            m_bOpen = false;

         // Only a PDFName counts. A name stored as any other object type gives a null Name, which
         // the next RebuildData removes from the dictionary.
         PDFName oName = m_oDoc.GetXRefItem( m_oDict[KEY_NAME] ) as PDFName;

         if ( oName != null )
            m_sName = oName.Value;
         else
            m_sName = null;

         // Read as a PDF string and decoded through PDFTextString from its Value, the inverse of
         // the Encode call RebuildData uses.
         PDFString pStateModel = m_oDoc.GetXRefItem( m_oDict[KEY_STATEMODEL] ) as PDFString;

         if ( pStateModel != null )
            m_sStateModel = new PDFTextString( pStateModel.Value ).Value;
         else
            m_sStateModel = null;

         // State is resolved in this order: an explicit State string; else Unmarked when the model
         // is Marked; else the registered model's DefaultState; else null. Example: model Marked
         // with no State gives Unmarked.
         PDFString oState = m_oDoc.GetXRefItem( m_oDict[KEY_STATE] ) as PDFString;

         if ( oState != null )
            m_sState = new PDFTextString( oState ).Value;
         else if ( m_sStateModel == KEY_STATEMODEL_MARKED )
            m_sState = KEY_STATE_UNMARKED;
         else
         {
            // Looks the model up in the document's StateModels collection. A null result leaves
            // State null.
            AStateModel oStateModel = m_oDoc.StateModels[m_sStateModel];

            if ( oStateModel != null )
               m_sState = oStateModel.DefaultState;
            else
               m_sState = null;
         }
      }

      /// <summary>
      /// Color, opacity, icon and layout location only. There is no size property, because the size
      /// follows the icon.
      /// </summary>
      public override AnnotationPropertyEnu SupportedProperties
      {
         get { return AnnotationPropertyEnu.Color | AnnotationPropertyEnu.Opacity | AnnotationPropertyEnu.Icon | AnnotationPropertyEnu.LayoutLocation; }
      }

      /// <summary>
      /// Sets both the field and the encoded KEY_SUBJ entry, so the dictionary holds the subject
      /// without waiting for a rebuild.
      /// </summary>
      public override void SetSubject()
      {
         m_sSubject = Resources.MsgSubjectNote;
         m_oDict[KEY_SUBJ] = new PDFTextString( m_sSubject ).Encode();
      }

      /// <summary>
      /// Base defaults are set first and then overridden: the subtype, the Note icon, the yellow
      /// color in both the field and the C entry, and the value 28 under F.
      /// </summary>
      protected override void CreateDefault()
      {
         base.CreateDefault();

         // The subtype name reuses the RES_KEY_PROCSET_TEXT constant as its value.
         m_oDict[KEY_SUBTYPE] = new PDFName( RES_KEY_PROCSET_TEXT, false );

         m_oDict[KEY_NAME] = new PDFName( KEY_NAME_NOTE, false );

         m_oColor = BBColor.Yellow;
         // The C entry gets the same color as m_oColor, converted by ColorToPDFArray, so the field
         // and the dictionary agree from the start.
         m_oDict["C"] = ColorToPDFArray( m_oColor );
         m_oDict["F"] = new PDFNumberInt( 28 );
      }

      /// <summary>
      /// Writes the fields back into the dictionary and then regenerates both appearance streams
      /// from the icon table. The base rebuild runs last.
      /// </summary>
      protected override void RebuildData()
      {
         // insert the open dictionary item
         if ( m_bOpen )
            m_oDict[KEY_OPEN] = new PDFBool( true );
         else
            m_oDict.Remove( KEY_OPEN );

         // insert the name dictionary item
         if ( m_sName != null )
            m_oDict[KEY_NAME] = new PDFName( m_sName, false );
         else
            m_oDict.Remove( KEY_NAME );

         // StateModel and State are written as encoded text strings, matching how ParseData
         // decodes them. A null field removes its key so no stale entry remains.
         if ( m_sStateModel != null )
         {
            PDFTextString tsStateModel = new PDFTextString( m_sStateModel );
            m_oDict[KEY_STATEMODEL] = tsStateModel.Encode();
         }
         else
            m_oDict.Remove( KEY_STATEMODEL );

         if ( m_sState != null )
         {
            PDFTextString tsState = new PDFTextString( m_sState );
            m_oDict[KEY_STATE] = tsState.Encode();
         }
         else
            m_oDict.Remove( KEY_STATE );

         // get the UP form object
         bool bDown;
         // Gets the form object behind the normal appearance. The flag returned through bDown is
         // passed unchanged to the matching SetFormObject call.
         FormObject oUP = GetAppearanceStream( out bDown ).FormObject;

         // get the DOWN appearance stream
         bool bDownPress;
         // The "D" argument selects the down appearance. Its flag goes back to the SetFormObject
         // call that also passes "D".
         FormObject oDown = GetAppearanceStream( out bDownPress, "D" ).FormObject;

         // create the content streams
         PDFContentBuilder cbUP = new PDFContentBuilder();
         // Two separate builders are needed because the normal and down streams receive different
         // icon strings.
         PDFContentBuilder cbDown = new PDFContentBuilder();

         // add graphics states for opacity if needed
         if ( m_fOpacity != 1 )
         {
            // set the opacity of the normal graphics state
            PDFExtendedGraphicsState oEGS = GetExtendedGraphicsState( oUP );
            // Opacity applies to fill and stroke alike. An extended graphics state is created only
            // when opacity differs from 1, so a fully opaque annotation never calls
            // GetExtendedGraphicsState.
            oEGS.AlphaFill = m_fOpacity;
            // The graphics state is selected in the builder before the icon string is written
            // further down, so it governs every drawing operator of the icon.
            oEGS.AlphaStroke = m_fOpacity;

            // add the graphics state to the up content stream
            cbUP.SetGraphicsState( EXTENDED_GRAPHICS_STATE_NAME );

            // The down form gets its own graphics state object with the same alpha values, since
            // each form keeps its own resources.
            oEGS = GetExtendedGraphicsState( oDown );
            oEGS.AlphaFill = m_fOpacity;
            oEGS.AlphaStroke = m_fOpacity;

            // add the graphics state to the down content stream
            cbDown.SetGraphicsState( EXTENDED_GRAPHICS_STATE_NAME );
         }

         // Add the color to the content streams and build the AP
         String cNormal = null;
         String cDown = null;
         // These defaults match the Comment icon but are always overwritten, because every value
         // of m_sName reaches some branch, with default sharing the Note branch.
         float width = AP_COMMENTS_WIDTH;
         float height = AP_COMMENTS_HEIGHT;

         // use the name to set the icon appearance stream
         switch ( m_sName )
         {
            // Note is also the default. A null name or any unrecognized value draws the Note
            // strings at 18 by 20, while the Name key keeps the unrecognized value or stays
            // removed.
            case KEY_NAME_NOTE:
            default:
               cNormal = AP_NOTE_N;
               cDown = AP_NOTE_D;
               width = AP_NOTE_WIDTH;
               height = AP_NOTE_HEIGHT;
               break;

            // Comment icon, 20 by 18: the same size that PointF and SetInReplyTo assign before a
            // rebuild.
            case KEY_NAME_COMMENT:
               cNormal = AP_COMMENTS_N;
               cDown = AP_COMMENTS_D;
               width = AP_COMMENTS_WIDTH;
               height = AP_COMMENTS_HEIGHT;
               break;

            // Help icon, 20 by 20. Its white inner figure is fixed in the string and does not take
            // {COLOR}.
            case KEY_NAME_HELP:
               cNormal = AP_HELP_N;
               cDown = AP_HELP_D;
               width = AP_HELP_WIDTH;
               height = AP_HELP_HEIGHT;
               break;

            case KEY_NAME_INSERT:
               cNormal = AP_INSERT_N;
               cDown = AP_INSERT_D;
               width = AP_INSERT_WIDTH;
               height = AP_INSERT_HEIGHT;
               break;

            // Key icon, 18 by 17. In both of its strings the body is built twice so that fill and
            // stroke happen separately.
            case KEY_NAME_KEY:
               cNormal = AP_KEY_N;
               cDown = AP_KEY_D;
               width = AP_KEY_WIDTH;
               height = AP_KEY_HEIGHT;
               break;

            // New-paragraph icon, 13 by 20, with a triangle above separate letter-like figures.
            case KEY_NAME_NEWPARAGRAPH:
               cNormal = AP_NEWPARAGRAPH_N;
               cDown = AP_NEWPARAGRAPH_D;
               width = AP_NEWPARAGRAPH_WIDTH;
               height = AP_NEWPARAGRAPH_HEIGHT;
               break;

            // Paragraph icon, 11 by 20, the narrowest in the table.
            case KEY_NAME_PARAGRAPH:
               cNormal = AP_PARAGRAPH_N;
               cDown = AP_PARAGRAPH_D;
               width = AP_PARAGRAPH_WIDTH;
               height = AP_PARAGRAPH_HEIGHT;
               break;

            // From here on, each icon's normal and down strings are identical, so pressing does
            // not change these icons.
            case KEY_NAME_CHECKMARK:
               cNormal = AP_CHECKMARK_N;
               cDown = AP_CHECKMARK_D;
               width = AP_CHECKMARK_WIDTH;
               height = AP_CHECKMARK_HEIGHT;
               break;

            case KEY_NAME_CIRCLE:
               cNormal = AP_CIRCLE_N;
               cDown = AP_CIRCLE_D;
               width = AP_CIRCLE_WIDTH;
               height = AP_CIRCLE_HEIGHT;
               break;

            case KEY_NAME_CROSS:
               cNormal = AP_CROSS_N;
               cDown = AP_CROSS_D;
               width = AP_CROSS_WIDTH;
               height = AP_CROSS_HEIGHT;
               break;

            case KEY_NAME_RIGHTARROW:
               cNormal = AP_RIGHTARROW_N;
               cDown = AP_RIGHTARROW_D;
               width = AP_RIGHTARROW_WIDTH;
               height = AP_RIGHTARROW_HEIGHT;
               break;

            case KEY_NAME_RIGHTPOINTER:
               cNormal = AP_RIGHTPOINTER_N;
               cDown = AP_RIGHTPOINTER_D;
               width = AP_RIGHTPOINTER_WIDTH;
               height = AP_RIGHTPOINTER_HEIGHT;
               break;

            case KEY_NAME_STAR:
               cNormal = AP_STAR_N;
               cDown = AP_STAR_D;
               width = AP_STAR_WIDTH;
               height = AP_STAR_HEIGHT;
               break;

            case KEY_NAME_UPARROW:
               cNormal = AP_UPARROW_N;
               cDown = AP_UPARROW_D;
               width = AP_UPARROW_WIDTH;
               height = AP_UPARROW_HEIGHT;
               break;

            case KEY_NAME_UPLEFTARROW:
               cNormal = AP_UPLEFTARROW_N;
               cDown = AP_UPLEFTARROW_D;
               width = AP_UPLEFTARROW_WIDTH;
               height = AP_UPLEFTARROW_HEIGHT;

               break;
         }

         // Builds the {COLOR} substitute as three space-separated fractions of 255, formatted with
         // PDFUtil.NFI. For R 255, G 0, B 0 the text is "1 0 0", which the strings use with rg or
         // RG.
         System.Text.StringBuilder b = new System.Text.StringBuilder();
         b.Append(((float)Color.R / 255).ToString(PDFUtil.NFI));
         b.Append(' ');
         b.Append(((float)Color.G / 255).ToString(PDFUtil.NFI));
         b.Append(' ');
         b.Append(((float)Color.B / 255).ToString(PDFUtil.NFI));

         String cColor = b.ToString();

         // Replace covers every occurrence, so strings that use the placeholder twice, for example
         // once for stroke and again for fill, get the same color in both places.
         cNormal = cNormal.Replace( "{COLOR}", cColor );
         cDown = cDown.Replace( "{COLOR}", cColor );

         // Written after any SetGraphicsState call, so the graphics state comes before the icon
         // operators in each stream.
         cbUP.WriteString( cNormal );
         cbDown.WriteString( cDown );

         // annotations generated with old preview didn't set the width, which is required by Acrobat,
         //   so we need the rectangle to know the correct size
         m_rRectBox = new BBRectangleF( m_rRectBox.X, m_rRectBox.Y, width, height );

         // build the matrix
         PDFArray oMatrix = new PDFArray();
         // The six entries 1 0 0 1 0 0 form the identity matrix, so each form draws in its own
         // coordinates with no scaling or offset.
         oMatrix.Add( new PDFNumberFloat( 1.0f ) );
         oMatrix.Add( new PDFNumberFloat( 0.0f ) );
         oMatrix.Add( new PDFNumberFloat( 0.0f ) );
         oMatrix.Add( new PDFNumberFloat( 1.0f ) );
         oMatrix.Add( new PDFNumberFloat( 0.0f ) );
         oMatrix.Add( new PDFNumberFloat( 0.0f ) );

         // build the bbox
         BBRectangleF rBox = new BBRectangleF( 0, 0, width, height );

         // add the form objects
         SetFormObject( oUP, cbUP, oMatrix, bDown, rBox );
         // Both forms get the same matrix and a bounding box from the origin to the icon's width
         // and height. Under PDF form rules, content outside that box is clipped.
         SetFormObject( oDown, cbDown, oMatrix, bDownPress, rBox, "D" );

         // set default style
         m_sDefaultStyle = m_oRichText?.BuildDefaultStyle();

         // call base method last
         base.RebuildData();
      }

      /// <summary>
      /// Called when this Markup Annotation is the reply to another Markup Annotation
      /// </summary>
      /// <param name="pInReplyTo">The Markup Annotation this Markup Annotation is in reply to</param>
      protected override void SetInReplyTo( AnnotationMarkup pInReplyTo )
      {
         // set the private member
         m_oInReplyTo = pInReplyTo;

         // use the other annotation's rectangle
         BBRectangleF rBox = m_oInReplyTo.Rect;
         // Takes only the parent's X and Y, with the Comment size. RebuildData later resizes the
         // box to the chosen icon.
         m_rRectBox = new BBRectangleF( rBox.X, rBox.Y, AP_COMMENTS_WIDTH, AP_COMMENTS_HEIGHT );

         // set the subject
         switch ( m_sStateModel )
         {
            // Marked: the parent's MarkedObj points to this annotation, and the contents become
            // the state followed by the resource text and the title, all read at this moment.
            case KEY_STATEMODEL_MARKED:
               m_oInReplyTo.MarkedObj = this;
               m_sSubject = Resources.MsgSubjectNote;
               m_sContents = m_sState + Resources.MsgSubject_SetBy_ + m_sTitle;
               break;

            // Any model other than Marked or null: the annotation is registered as a status on the
            // parent. The subject appends the UI text the state model gives for the state, or the
            // raw state when the model is not in StateModels.
            default:
               m_oInReplyTo.AddStatus( this );
               AStateModel oStateModel = m_oDoc.StateModels[m_sStateModel];
               String cStateLocal;
               if ( oStateModel != null )
                  cStateLocal = oStateModel.LookupUIText( m_sState );
               else
                  cStateLocal = m_sState;

               m_sSubject = Resources.MsgSubjectSetTo + cStateLocal;
               break;

            // Matched before default even though it is listed last, so a null model never reaches
            // the status branch. A plain reply's subject takes the Re prefix followed by the
            // parent's subject.
            case null:
               m_oInReplyTo.AddReply( this );
               if ( m_oInReplyTo != null )
                  m_sSubject = Resources.MsgSubjectRe + m_oInReplyTo.Subject;
               else
                  m_sSubject = Resources.MsgSubjectReply;
               break;
         }
      }

      /// <summary>
      /// Called before parsing when this Markup Annotation is the reply
      /// to another Markup Annotation
      /// </summary>
      protected override void BuildInReplyTo()
      {
         // Does the same registration with the parent as SetInReplyTo, but sets no subject or
         // contents. It runs before parsing.
         switch ( m_sStateModel )
         {
            case KEY_STATEMODEL_MARKED:
               m_oInReplyTo.MarkedObj = this;
               break;

            default:
               m_oInReplyTo.AddStatus( this );
               break;

            case null:
               // Plain replies are left to the base class, which handles the ordinary reply link.
               base.BuildInReplyTo();
               break;
         }
      }

      /// <summary>
      /// Undoes whichever link SetInReplyTo or BuildInReplyTo made. With no parent, nothing
      /// happens.
      /// </summary>
      public override void RemoveInReplyTo()
      {
         if ( m_oInReplyTo != null )
         {
            // A marked annotation is found through the parent's MarkedObj reference rather than in
            // a list, so clearing that reference is enough.
            if ( m_oInReplyTo.MarkedObj == this )
               m_oInReplyTo.MarkedObj = null;
            else
            {
               // find this annotation in the replies or statused array
               int nIndex;
               // Status entries are looked up in the parent's ReviewObjs and removed by index when
               // found.
               if ( (nIndex = m_oInReplyTo.ReviewObjs.IndexOf( this )) >= 0 )
               {
                  // remove the item
                  m_oInReplyTo.ReviewObjs.RemoveAt( nIndex );
               }
               else
               {
                  // Neither marked nor a status entry: the base removal takes over, and the early
                  // return leaves clearing m_oInReplyTo to the base.
                  base.RemoveInReplyTo();
                  return;
               }
            }
            // Reached only after MarkedObj was cleared or the entry was removed from ReviewObjs.
            m_oInReplyTo = null;
         }
      }

      /// <summary>
      /// The base output is written first, so the State element follows whatever elements the base
      /// writes. A null state adds nothing.
      /// </summary>
      internal override void ExportComments( XmlWriter pXmlTextWriter, List<String> pGlobalIDs )
      {
         base.ExportComments( pXmlTextWriter, pGlobalIDs );

         if ( m_sState != null )
            pXmlTextWriter.WriteElementString( KEY_STATE, m_sState );
      }

      /// <summary>
      /// The base deletion runs first, then the reply link is undone. pWillReAdd reaches only the
      /// base.
      /// </summary>
      internal override void Delete( bool pWillReAdd )
      {
         // call base method first
         base.Delete( pWillReAdd );

         RemoveInReplyTo();
      }

      /// <summary>
      /// Always reads as true. The setter still stores the value through the base, but reading it
      /// back here gives true.
      /// </summary>
      public override bool NoZoom
      {
         get { return true; }
         set { base.NoZoom = value; }
      }

      /// <summary>
      /// Same pattern as NoZoom: the getter always returns true, and assignments go to the base.
      /// </summary>
      public override bool NoRotate
      {
         get { return true; }
         set { base.NoRotate = value; }
      }

      /// <summary>
      /// The factory, image cache and image tracker are not passed on. The renderer is built only
      /// from this annotation's current values.
      /// </summary>
      public override Annotation.INoApStreamRenderer GetNoApStreamRenderer(IPDFGraphicsFactory pFactory, DradeZa.PDFGraphics.IImageCache pImageCache, ILargeImageTracker pImageTracker)
      {
         return new NoApStreamRendererText(this);
      }

      /// <summary>
      /// Captures the color, opacity, border width, name and box at construction. A later change to
      /// the annotation is not seen until a new renderer is made, except that drawing writes the
      /// box back.
      /// </summary>
      class NoApStreamRendererText : INoApStreamRenderer
      {
         /// <summary>
         /// The annotation whose m_rRectBox is overwritten with the icon size at the end of each
         /// draw.
         /// </summary>
         private L m_oAnnotationText;
         private float m_fOpacity;
         private float m_fBorderWidth;
         private BBColor Color;
         private String m_sName;

         /// <summary>
         /// Starts as the annotation's Rect and is replaced after each draw by the corner with the
         /// icon's width and height.
         /// </summary>
         public BBRectangleF Rect { get; private set; }

         /// <summary>
         /// Copies private fields of the annotation, which works because this nested class can
         /// reach its outer class's private members.
         /// </summary>
         public NoApStreamRendererText(L ann)
         {
            m_oAnnotationText = ann;
            Color = ann.Color;
            m_fOpacity = ann.m_fOpacity;
            m_fBorderWidth = ann.m_fBorderWidth;
            m_sName = ann.m_sName;
            Rect = ann.Rect;
         }

         /// <summary>
         /// Draws the icon with the same coordinates as the content strings, as a series of paths
         /// that are filled, stroked or both. It then resizes the annotation's box to the icon.
         /// </summary>
         public void DrawNoApStream(APDFGraphics g, BBRectangleF pRectangleF, int pProgressID, DrawParams pDrawParams)
         {
            float nWidth;
            float nHeight;

            // The stroke starts as black and the fill as the annotation color, each passed through
            // pDrawParams.GetColor before use.
            BBColor cStrokeColor = pDrawParams.GetColor( BBColor.Black );
            BBColor cFillColor = pDrawParams.GetColor( Color );
            IsColorTransparent( cFillColor );

            IPDFBrush oBrush = null;
            // For opacity below 1, the alpha byte is opacity times 255 truncated by the cast.
            // Example: 0.5 gives 127.5, which becomes 127. At opacity 1 the color is left as is.
            if ( m_fOpacity < 1 )
            {
               cFillColor = BBColor.FromArgb( (byte)(m_fOpacity * 255), cFillColor );
            }

            oBrush = g.CreateBrush( cFillColor );

            nWidth = AP_COMMENTS_WIDTH;
            nHeight = AP_COMMENTS_HEIGHT;

            // Uses the same alpha rule for the stroke color, so outline and fill fade together.
            if ( m_fOpacity < 1 )
            {
               cStrokeColor = BBColor.FromArgb( (byte)(m_fOpacity * 255), cStrokeColor ); ;
            }

            // The pen and path are created once and reused for every figure. Reset clears the path
            // between figures that need a different paint operation.
            IPDFPen oPen = g.CreatePen( cStrokeColor, m_fBorderWidth == 0 ? 0.01f : m_fBorderWidth );
            IPDFGraphicsPath oPath = g.CreateGraphicsPath();
            
            // Default shares the Note branch here too, matching RebuildData, so both ways of
            // drawing pick the same icon for the same name.
            switch ( m_sName )
            {
               case KEY_NAME_NOTE:
               default:
                  nWidth  = AP_NOTE_WIDTH;
                  nHeight = AP_NOTE_HEIGHT;

                  // Width, miter limit and butt cap match the "w", "M" and "J" operators in
                  // AP_NOTE_N. Each branch sets these values again for its own icon.
                  oPen.Width = 0.61f;
                  oPen.MiterLimit = 4.0f;
                  oPen.StrokeLineJoin = PDFLineJoin.Round;
                  oPen.StrokeLineCap = PDFLineCap.Butt;

                  // A PDF "y" segment becomes a Bézier whose second control point equals its end
                  // point. Here the string's "11.70 0.88 11.65 7.15 y" becomes controls
                  // (11.70,0.88) and (11.65,7.15) ending at (11.65,7.15).
                  oPath.AddBezier( 11.28f, 0.54f, 11.70f, 0.88f, 11.65f, 7.15f, 11.65f, 7.15f );
                  // A PDF "v" segment becomes a Bézier whose first control point is the current
                  // point, which is why (11.65,7.15) appears twice at the start.
                  oPath.AddBezier( 11.65f, 7.15f, 11.65f, 7.15f, 17.69f, 6.79f, 17.53f, 6.54f );
                  oPath.AddBezier( 17.53f, 6.54f, 17.44f, 6.41f, 11.07f, 0.36f, 11.28f, 0.54f );
                  oPath.CloseFigure();

                  // Stroked before it is filled, so the fill covers the inner half of the outline.
                  // This matches the string's single "B", which fills before it strokes only in
                  // the sense that both use the same path.
                  g.DrawPath( oPen, oPath );
                  g.FillPath( oBrush, oPath );

                  oPath.Reset();

                  oPath.AddBezier( 10.97f, 0.41f, 11.48f, 0.41f, 11.80f, 1.25f, 11.79f, 2.3f );
                  oPath.AddBezier( 11.79f, 2.3f, 11.78f, 3.98f, 11.79f, 5.98f, 11.79f, 5.98f );
                  oPath.AddBezier( 11.79f, 5.98f, 11.79f, 5.98f, 14.71f, 5.98f, 16.36f, 6.00f );
                  oPath.AddBezier( 16.36f, 6.00f, 17.11f, 6.00f, 17.61f, 6.41f, 17.62f, 6.84f );
                  oPath.AddBezier( 17.62f, 6.84f, 17.62f, 8.26f, 17.62f, 19.65f, 17.62f, 19.65f );
                  oPath.AddLine( 17.62f, 19.65f, 0.38f, 19.65f );
                  oPath.AddLine( 0.38f, 19.65f, 0.38f, 0.40f );
                  // Closes the body back toward the start point (10.97,0.41). The end at y 0.42
                  // differs slightly, and CloseFigure joins the two.
                  oPath.AddLine( 0.38f, 0.40f, 10.97f, 0.42f );
                  oPath.CloseFigure();
                  g.DrawPath( oPen, oPath );
                  g.FillPath( oBrush, oPath );

                  oPath.Reset();

                  // The three bars are filled black, through GetColor, and never stroked, matching
                  // "0 g" and "f" in AP_NOTE_N.
                  oBrush.Color = pDrawParams.GetColor(BBColor.Black);

                  oPath.AddBezier( 4.36f, 15.91f, 4.23f, 15.91f, 4.12f, 15.75f, 4.12f, 15.55f );
                  oPath.AddBezier( 4.12f, 15.55f, 4.12f, 15.36f, 4.23f, 15.20f, 4.36f, 15.20f );
                  oPath.AddLine( 4.36f, 15.20f, 13.79f, 15.20f );
                  oPath.AddBezier( 13.79f, 15.20f, 13.92f, 15.20f, 14.03f, 15.36f, 14.03f, 15.55f );
                  oPath.AddBezier( 14.03f, 15.55f, 14.03f, 15.75f, 13.92f, 15.91f, 13.79f, 15.91f );
                  oPath.AddLine( 13.79f, 15.91f, 4.36f, 15.91f );
                  oPath.CloseFigure();
                  g.FillPath( oBrush, oPath );

                  oPath.Reset();

                  oPath.AddBezier( 4.36f, 12.16f, 4.23f, 12.16f, 4.12f, 12.00f, 4.12f, 11.81f );
                  oPath.AddBezier( 4.12f, 11.81f, 4.12f, 11.61f, 4.23f, 11.45f, 4.36f, 11.45f );
                  oPath.AddLine( 4.36f, 11.45f, 13.79f, 11.45f );
                  oPath.AddBezier( 13.79f, 11.45f, 13.92f, 11.45f, 14.03f, 11.61f, 14.03f, 11.81f );
                  oPath.AddBezier( 14.03f, 11.81f, 14.03f, 12.00f, 13.92f, 12.16f, 13.79f, 12.16f );
                  oPath.AddLine( 13.79f, 12.16f, 4.36f, 12.16f );
                  oPath.CloseFigure();
                  g.FillPath( oBrush, oPath );

                  oPath.Reset();

                  // The third bar ends at x 11.51 rather than 14.03, so it is shorter than the two
                  // above it.
                  oPath.AddBezier( 4.36f, 8.41f, 4.23f, 8.41f, 4.12f, 8.25f, 4.12f, 8.06f );
                  oPath.AddBezier( 4.12f, 8.06f, 4.12f, 7.86f, 4.23f, 7.70f, 4.36f, 7.70f );
                  oPath.AddLine( 4.36f, 7.70f, 11.27f, 7.70f );
                  oPath.AddBezier( 11.27f, 7.70f, 11.41f, 7.70f, 11.51f, 7.86f, 11.51f, 8.06f );
                  oPath.AddBezier( 11.51f, 8.06f, 11.51f, 8.25f, 11.41f, 8.41f, 11.27f, 8.41f );
                  oPath.AddLine( 11.27f, 8.41f, 4.36f, 8.41f );
                  oPath.CloseFigure();
                  g.FillPath( oBrush, oPath );

                  oPath.Reset();
                  break;

               // Comment icon. The figures follow AP_COMMENTS_N: an outlined, filled body and then
               // three black bars.
               case KEY_NAME_COMMENT:
                  nWidth  = AP_COMMENTS_WIDTH;
                  nHeight = AP_COMMENTS_HEIGHT;

                  oPen.Width = 0.60f;
                  oPen.MiterLimit = 4.0f;
                  oPen.StrokeLineJoin = PDFLineJoin.Round;
                  oPen.StrokeLineCap = PDFLineCap.Butt;

                  // The string's "m", "c" and "l" operators are translated one segment at a time,
                  // each starting where the previous one ended.
                  oPath.AddBezier( 19.62f, 7.52f, 19.62f, 5.72f, 18.12f, 4.26f, 16.28f, 4.26f );
                  oPath.AddLine( 16.28f, 4.26f, 9.07f, 4.25f );
                  oPath.AddLine( 9.07f, 4.25f, 4.93f, 0.32f );
                  oPath.AddLine( 4.93f, 0.32f, 6.03f, 4.26f );
                  oPath.AddLine( 6.03f, 4.26f, 3.70f, 4.26f );
                  oPath.AddBezier( 3.70f, 4.26f, 1.86f, 4.26f, 0.36f, 5.72f, 0.36f, 7.52f );
                  oPath.AddLine( 0.36f, 7.52f, 0.36f, 14.37f );
                  oPath.AddBezier( 0.36f, 14.37f, 0.36f, 16.17f, 1.86f, 17.63f, 3.70f, 17.63f );
                  oPath.AddLine( 3.70f, 17.63f, 16.28f, 17.63f );
                  oPath.AddBezier( 16.28f, 17.63f, 18.12f, 17.63f, 19.62f, 16.17f, 19.62f, 14.37f );
                  oPath.AddLine( 19.62f, 14.37f, 19.62f, 7.52f );
                  oPath.CloseFigure();

                  g.DrawPath( oPen, oPath );
                  g.FillPath( oBrush, oPath );

                  oPath.Reset();

                  // Bars are filled black and not stroked. The third ends at x 13.15, so it is
                  // shorter than the first two.
                  oBrush.Color = pDrawParams.GetColor( BBColor.Black );

                  oPath.AddBezier( 3.87f, 14.41f, 3.70f, 14.41f, 3.57f, 14.28f, 3.57f, 14.11f );
                  oPath.AddBezier( 3.57f, 14.11f, 3.57f, 13.95f, 3.70f, 13.81f, 3.87f, 13.81f );
                  oPath.AddLine( 3.87f, 13.81f, 16.10f, 13.81f );
                  oPath.AddBezier( 16.10f, 13.81f, 16.27f, 13.81f, 16.41f, 13.95f, 16.41f, 14.11f );
                  oPath.AddBezier( 16.41f, 14.11f, 16.41f, 14.28f, 16.27f, 14.41f, 16.10f, 14.41f );
                  oPath.AddLine( 16.10f, 14.41f, 3.87f, 14.41f );
                  oPath.CloseFigure();
                  g.FillPath( oBrush, oPath );

                  oPath.Reset();

                  oPath.AddBezier( 3.87f, 11.23f, 3.70f, 11.23f, 3.57f, 11.10f, 3.57f, 10.93f );
                  oPath.AddBezier( 3.57f, 10.93f, 3.57f, 10.76f, 3.70f, 10.63f, 3.87f, 10.63f );
                  oPath.AddLine( 3.87f, 10.63f, 16.10f, 10.63f );
                  oPath.AddBezier( 16.10f, 10.63f, 16.27f, 10.63f, 16.41f, 10.76f, 16.41f, 10.93f );
                  oPath.AddBezier( 16.41f, 10.93f, 16.41f, 11.10f, 16.27f, 11.23f, 16.10f, 11.23f );
                  oPath.AddLine( 16.10f, 11.23f, 3.87f, 11.23f );
                  oPath.CloseFigure();
                  g.FillPath( oBrush, oPath );

                  oPath.Reset();

                  oPath.AddBezier( 3.87f, 8.05f, 3.70f, 8.05f, 3.57f, 7.91f, 3.57f, 7.75f );
                  oPath.AddBezier( 3.57f, 7.75f, 3.57f, 7.58f, 3.70f, 7.45f, 3.87f, 7.45f );
                  oPath.AddLine( 3.87f, 7.45f, 12.84f, 7.45f );
                  oPath.AddBezier( 12.84f, 7.45f, 13.01f, 7.45f, 13.15f, 7.58f, 13.15f, 7.75f );
                  oPath.AddBezier( 13.15f, 7.75f, 13.15f, 7.91f, 13.01f, 8.05f, 12.84f, 8.05f );
                  oPath.AddLine( 12.84f, 8.05f, 3.87f, 8.05f );
                  oPath.CloseFigure();
                  g.FillPath( oBrush, oPath );

                  oPath.Reset();
                  break;

               // Help icon: a filled round outline, then a white inner figure.
               case KEY_NAME_HELP:
                  nWidth = AP_HELP_WIDTH;
                  nHeight = AP_HELP_HEIGHT;
                  
                  oPen.Width = 0.59f;
                  oPen.MiterLimit = 4.0f;
                  oPen.StrokeLineJoin = PDFLineJoin.Round;
                  oPen.StrokeLineCap = PDFLineCap.Butt;

                  // Four curves around the centre (9.99,9.96) form the closed outline that is
                  // stroked and then filled in the fill color.
                  oPath.AddBezier( 19.62f, 9.96f, 19.62f, 4.64f, 15.31f, 0.33f, 9.99f, 0.33f );
                  oPath.AddBezier( 9.99f, 0.33f, 4.67f, 0.33f, 0.36f, 4.64f, 0.36f, 9.96f );
                  oPath.AddBezier( 0.36f, 9.96f, 0.36f, 15.28f, 4.67f, 19.59f, 9.99f, 19.59f );
                  oPath.AddBezier( 9.99f, 19.59f, 15.31f, 19.59f, 19.62f, 15.28f, 19.62f, 9.96f );
                  oPath.CloseFigure();

                  g.DrawPath( oPen, oPath );
                  g.FillPath( oBrush, oPath );

                  oPath.Reset();

                  // The inner figures use white, passed through GetColor, in place of the string's
                  // fixed "1 1 1 rg".
                  oBrush.Color = pDrawParams.GetColor(BBColor.White);

                  oPath.AddBezier( 5.58f, 12.79f, 5.58f, 13.36f, 5.76f, 13.93f, 6.12f, 14.51f );
                  oPath.AddBezier( 6.12f, 14.51f, 6.48f, 15.09f, 7.01f, 15.57f, 7.7f, 15.95f );
                  oPath.AddBezier( 7.7f, 15.95f, 8.4f, 16.33f, 9.2f, 16.52f, 10.13f, 16.52f );
                  oPath.AddBezier( 10.13f, 16.52f, 10.99f, 16.52f, 11.75f, 16.36f, 12.4f, 16.04f );
                  oPath.AddBezier( 12.4f, 16.04f, 13.06f, 15.73f, 13.57f, 15.3f, 13.93f, 14.75f );
                  oPath.AddBezier( 13.93f, 14.75f, 14.29f, 14.21f, 14.47f, 13.61f, 14.47f, 12.97f );
                  oPath.AddBezier( 14.47f, 12.97f, 14.47f, 12.47f, 14.37f, 12.03f, 14.16f, 11.65f );
                  oPath.AddBezier( 14.16f, 11.65f, 13.96f, 11.27f, 13.71f, 10.94f, 13.43f, 10.67f );
                  oPath.AddBezier( 13.43f, 10.67f, 13.15f, 10.39f, 12.64f, 9.93f, 11.91f, 9.28f );
                  oPath.AddBezier( 11.91f, 9.28f, 11.71f, 9.09f, 11.54f, 8.93f, 11.42f, 8.79f );
                  oPath.AddBezier( 11.42f, 8.79f, 11.3f, 8.65f, 11.21f, 8.52f, 11.14f, 8.41f );
                  oPath.AddBezier( 11.14f, 8.41f, 11.09f, 8.29f, 11.04f, 8.18f, 11.01f, 8.06f );
                  oPath.AddBezier( 11.01f, 8.06f, 10.97f, 7.95f, 10.92f, 7.74f, 10.86f, 7.45f );
                  oPath.AddBezier( 10.86f, 7.45f, 10.74f, 6.84f, 10.39f, 6.53f, 9.8f, 6.53f );
                  oPath.AddBezier( 9.8f, 6.53f, 9.49f, 6.53f, 9.23f, 6.63f, 9.02f, 6.83f );
                  oPath.AddBezier( 9.02f, 6.83f, 8.81f, 7.03f, 8.71f, 7.33f, 8.71f, 7.73f );
                  oPath.AddBezier( 8.71f, 7.73f, 8.71f, 8.23f, 8.78f, 8.66f, 8.94f, 9.02f );
                  oPath.AddBezier( 8.94f, 9.02f, 9.09f, 9.39f, 9.3f, 9.71f, 9.56f, 9.98f );
                  oPath.AddBezier( 9.56f, 9.98f, 9.81f, 10.26f, 10.16f, 10.59f, 10.59f, 10.96f );
                  oPath.AddBezier( 10.59f, 10.96f, 10.97f, 11.3f, 11.25f, 11.55f, 11.42f, 11.72f );
                  oPath.AddBezier( 11.42f, 11.72f, 11.59f, 11.88f, 11.73f, 12.07f, 11.85f, 12.28f );
                  oPath.AddBezier( 11.85f, 12.28f, 11.96f, 12.49f, 12.02f, 12.71f, 12.02f, 12.96f );
                  oPath.AddBezier( 12.02f, 12.96f, 12.02f, 13.43f, 11.84f, 13.83f, 11.49f, 14.16f );
                  oPath.AddBezier( 11.49f, 14.16f, 11.14f, 14.48f, 10.68f, 14.64f, 10.13f, 14.64f );
                  oPath.AddBezier( 10.13f, 14.64f, 9.48f, 14.64f, 9f, 14.48f, 8.69f, 14.15f );
                  oPath.AddBezier( 8.69f, 14.15f, 8.38f, 13.82f, 8.12f, 13.34f, 7.91f, 12.69f );
                  oPath.AddBezier( 7.91f, 12.69f, 7.71f, 12.03f, 7.32f, 11.69f, 6.76f, 11.69f );
                  oPath.AddBezier( 6.76f, 11.69f, 6.43f, 11.69f, 6.15f, 11.81f, 5.92f, 12.04f );
                  oPath.AddBezier( 5.92f, 12.04f, 5.69f, 12.27f, 5.58f, 12.52f, 5.58f, 12.79f );
                  // CloseFigure ends the first inner figure, so the second one starts as a
                  // separate figure in the same path and both are painted by one pair of calls.
                  oPath.CloseFigure();

                  oPath.AddBezier( 9.9f, 3.07f, 9.54f, 3.07f, 9.22f, 3.19f, 8.95f, 3.42f );
                  oPath.AddBezier( 8.95f, 3.42f, 8.68f, 3.65f, 8.55f, 3.98f, 8.55f, 4.4f );
                  oPath.AddBezier( 8.55f, 4.4f, 8.55f, 4.77f, 8.68f, 5.08f, 8.94f, 5.34f );
                  oPath.AddBezier( 8.94f, 5.34f, 9.2f, 5.59f, 9.52f, 5.72f, 9.9f, 5.72f );
                  oPath.AddBezier( 9.9f, 5.72f, 10.27f, 5.72f, 10.58f, 5.59f, 10.84f, 5.34f );
                  oPath.AddBezier( 10.84f, 5.34f, 11.09f, 5.08f, 11.22f, 4.77f, 11.22f, 4.4f );
                  oPath.AddBezier( 11.22f, 4.4f, 11.22f, 3.99f, 11.09f, 3.66f, 10.82f, 3.42f );
                  oPath.AddBezier( 10.82f, 3.42f, 10.55f, 3.19f, 10.25f, 3.07f, 9.9f, 3.07f );
                  oPath.CloseFigure();

                  // Both inner figures are stroked with the pen's stroke color and then filled
                  // white, matching "B" applied to them in AP_HELP_N.
                  g.DrawPath( oPen, oPath );
                  g.FillPath( oBrush, oPath );

                  oPath.Reset();
                  break;

               case KEY_NAME_INSERT:
                  nWidth = AP_INSERT_WIDTH;
                  nHeight = AP_INSERT_HEIGHT;
                  
                  oPen.Width = 0.59f;
                  oPen.MiterLimit = 4.0f;
                  oPen.StrokeLineJoin = PDFLineJoin.Round;
                  oPen.StrokeLineCap = PDFLineCap.Butt;

                  // AddLines takes the seven points of the string's "m" and "l" chain. The first
                  // and last points coincide, as in the string.
                  oPath.AddLines(new BBPointF[] {
                                   new BBPointF(10.01f, 0.33f),
                                   new BBPointF( 0.54f, 0.33f),
                                   new BBPointF( 5.27f, 8.35f),
                                   new BBPointF(10.01f, 16.36f),
                                   new BBPointF(14.74f, 8.35f),
                                   new BBPointF(19.47f, 0.33f),
                                   new BBPointF(10.01f, 0.33f)
                                });
                  oPath.CloseFigure();

                  g.DrawPath( oPen, oPath );
                  g.FillPath( oBrush, oPath );
                  break;

               // Key icon. The body and the small loop are filled, then rebuilt and stroked
               // separately, then a bar is filled in the stroke color.
               case KEY_NAME_KEY:
                  nWidth = AP_KEY_WIDTH;
                  nHeight = AP_KEY_HEIGHT;

                  oPen.Width = 0.59f;
                  oPen.MiterLimit = 4.0f;
                  oPen.StrokeLineJoin = PDFLineJoin.Round;
                  oPen.StrokeLineCap = PDFLineCap.Butt;

                  // The first pass builds the body and the small loop for filling only, matching
                  // the string's first "h f".
                  oPath.AddLine( 9.17f, 10.50f, 9.85f, 11.19f );
                  oPath.AddBezier( 9.85f, 11.19f, 9.85f, 11.19f, 9.89f, 11.43f, 9.74f, 11.45f );
                  oPath.AddBezier( 9.74f, 11.45f, 9.5f, 11.48f, 8.97f, 11.35f, 8.61f, 11.77f );
                  oPath.AddBezier( 8.61f, 11.77f, 8.03f, 12.45f, 10.02f, 14.27f, 8.43f, 15.86f );
                  oPath.AddBezier( 8.43f, 15.86f, 7.18f, 17.11f, 6.21f, 16.52f, 4.78f, 15.96f );
                  oPath.AddBezier( 4.78f, 15.96f, 4.38f, 16.31f, 3.22f, 16.91f, 1.79f, 15.54f );
                  oPath.AddBezier( 1.79f, 15.54f, 0.42f, 14.11f, 1.02f, 12.95f, 1.37f, 12.55f );
                  oPath.AddBezier( 1.37f, 12.55f, 0.81f, 11.12f, 0.22f, 10.15f, 1.47f, 8.89f );
                  oPath.AddBezier( 1.47f, 8.89f, 3.06f, 7.31f, 4.88f, 9.30f, 5.56f, 8.72f );
                  oPath.AddBezier( 5.56f, 8.72f, 5.98f, 8.36f, 5.85f, 7.83f, 5.88f, 7.59f );
                  oPath.AddBezier( 5.88f, 7.59f, 5.90f, 7.44f, 6.14f, 7.47f, 6.14f, 7.47f );
                  oPath.AddLine( 6.14f, 7.47f, 6.83f, 8.16f );
                  oPath.AddLine( 6.83f, 8.16f, 8.85f, 6.13f );
                  oPath.AddLine( 8.85f, 6.13f, 9.96f, 6.18f );
                  oPath.AddLine( 9.96f, 6.18f, 11.19f, 4.95f );
                  oPath.AddLine( 11.19f, 4.95f, 11.48f, 3.76f );
                  oPath.AddLine( 11.48f, 3.76f, 12.46f, 2.78f );
                  oPath.AddLine( 12.46f, 2.78f, 13.42f, 2.89f );
                  oPath.AddLine( 13.42f, 2.89f, 14.19f, 2.12f );
                  oPath.AddLine( 14.19f, 2.12f, 13.81f, 1.03f );
                  oPath.AddLine( 13.81f, 1.03f, 14.28f, 0.55f );
                  oPath.AddLine( 14.28f, 0.55f, 16.61f, 0.62f );
                  oPath.AddLine( 16.61f, 0.62f, 17.30f, 1.30f );
                  oPath.AddLine( 17.30f, 1.30f, 17.33f, 2.34f );
                  oPath.AddLine( 17.33f, 2.34f, 9.17f, 10.50f );
                  oPath.CloseFigure();

                  oPath.AddBezier( 3.61f, 13.72f, 3.27f, 13.37f, 2.76f, 13.32f, 2.48f, 13.61f );
                  oPath.AddBezier( 2.48f, 13.61f, 2.2f, 13.89f, 2.25f, 14.4f, 2.59f, 14.74f );
                  oPath.AddBezier( 2.59f, 14.74f, 2.93f, 15.08f, 3.44f, 15.13f, 3.72f, 14.85f );
                  oPath.AddBezier( 3.72f, 14.85f, 4.01f, 14.57f, 3.96f, 14.06f, 3.61f, 13.72f );
                  oPath.CloseFigure();

                  // Fill only. The outline is drawn by the second, identical pass, so the stroke
                  // ends up above the fill.
                  g.FillPath( oBrush, oPath );

                  oPath.Reset();

                  // The same two figures are rebuilt from scratch because Reset cleared the path,
                  // and this time they are only stroked, matching "h S".
                  oPath.AddLine( 9.17f, 10.50f, 9.85f, 11.19f );
                  oPath.AddBezier( 9.85f, 11.19f, 9.85f, 11.19f, 9.89f, 11.43f, 9.74f, 11.45f );
                  oPath.AddBezier( 9.74f, 11.45f, 9.5f, 11.48f, 8.97f, 11.35f, 8.61f, 11.77f );
                  oPath.AddBezier( 8.61f, 11.77f, 8.03f, 12.45f, 10.02f, 14.27f, 8.43f, 15.86f );
                  oPath.AddBezier( 8.43f, 15.86f, 7.18f, 17.11f, 6.21f, 16.52f, 4.78f, 15.96f );
                  oPath.AddBezier( 4.78f, 15.96f, 4.38f, 16.31f, 3.22f, 16.91f, 1.79f, 15.54f );
                  oPath.AddBezier( 1.79f, 15.54f, 0.42f, 14.11f, 1.02f, 12.95f, 1.37f, 12.55f );
                  oPath.AddBezier( 1.37f, 12.55f, 0.81f, 11.12f, 0.22f, 10.15f, 1.47f, 8.89f );
                  oPath.AddBezier( 1.47f, 8.89f, 3.06f, 7.31f, 4.88f, 9.30f, 5.56f, 8.72f );
                  oPath.AddBezier( 5.56f, 8.72f, 5.98f, 8.36f, 5.85f, 7.83f, 5.88f, 7.59f );
                  oPath.AddBezier( 5.88f, 7.59f, 5.90f, 7.44f, 6.14f, 7.47f, 6.14f, 7.47f );
                  oPath.AddLine( 6.14f, 7.47f, 6.83f, 8.16f );
                  oPath.AddLine( 6.83f, 8.16f, 8.85f, 6.13f );
                  oPath.AddLine( 8.85f, 6.13f, 9.96f, 6.18f );
                  oPath.AddLine( 9.96f, 6.18f, 11.19f, 4.95f );
                  oPath.AddLine( 11.19f, 4.95f, 11.48f, 3.76f );
                  oPath.AddLine( 11.48f, 3.76f, 12.46f, 2.78f );
                  oPath.AddLine( 12.46f, 2.78f, 13.42f, 2.89f );
                  oPath.AddLine( 13.42f, 2.89f, 14.19f, 2.12f );
                  oPath.AddLine( 14.19f, 2.12f, 13.81f, 1.03f );
                  oPath.AddLine( 13.81f, 1.03f, 14.28f, 0.55f );
                  oPath.AddLine( 14.28f, 0.55f, 16.61f, 0.62f );
                  oPath.AddLine( 16.61f, 0.62f, 17.30f, 1.30f );
                  oPath.AddLine( 17.30f, 1.30f, 17.33f, 2.34f );
                  oPath.AddLine( 17.33f, 2.34f, 9.17f, 10.50f );
                  oPath.CloseFigure();

                  oPath.AddBezier( 3.61f, 13.72f, 3.27f, 13.37f, 2.76f, 13.32f, 2.48f, 13.61f );
                  oPath.AddBezier( 2.48f, 13.61f, 2.2f, 13.89f, 2.25f, 14.4f, 2.59f, 14.74f );
                  oPath.AddBezier( 2.59f, 14.74f, 2.93f, 15.08f, 3.44f, 15.13f, 3.72f, 14.85f );
                  oPath.AddBezier( 3.72f, 14.85f, 4.01f, 14.57f, 3.96f, 14.06f, 3.61f, 13.72f );
                  oPath.CloseFigure();

                  g.DrawPath( oPen, oPath );

                  oPath.Reset();

                  // The bar is filled with the stroke color computed earlier: black through
                  // GetColor, with the opacity alpha when opacity is below 1.
                  oBrush.Color = cStrokeColor;

                  oPath.AddLine( 9.26f, 9.04f, 8.88f, 8.66f );
                  oPath.AddLine( 8.88f, 8.66f, 16.55f, 0.99f );
                  oPath.AddLine( 16.55f, 0.99f, 16.93f, 1.36f );
                  oPath.AddLine( 16.93f, 1.36f, 9.26f, 9.04f );
                  oPath.CloseFigure();

                  g.FillPath( oBrush, oPath );

                  oPath.Reset();
                  break;

               // New-paragraph icon: a stroked and filled triangle, then letter-like figures that
               // are only filled.
               case KEY_NAME_NEWPARAGRAPH:
                  nWidth = AP_NEWPARAGRAPH_WIDTH;
                  nHeight = AP_NEWPARAGRAPH_HEIGHT;
                  
                  oPen.Width = 0.58f;
                  oPen.MiterLimit = 4.0f;
                  oPen.StrokeLineJoin = PDFLineJoin.Round;
                  oPen.StrokeLineCap = PDFLineCap.Butt;

                  oPath.AddLines(new BBPointF[] {
                                    new BBPointF(6.49f, 8.83f),
                                    new BBPointF( 0.58f,  8.83f),
                                    new BBPointF( 3.53f, 14.10f),
                                    new BBPointF( 6.49f, 19.37f),
                                    new BBPointF( 9.44f, 14.10f),
                                    new BBPointF(12.39f,  8.83f),
                                    new BBPointF( 6.49f,  8.83f)
                                 });
                  oPath.CloseFigure();

                  g.DrawPath( oPen, oPath );
                  g.FillPath( oBrush, oPath );

                  oPath.Reset();

                  // The brush is set back to the fill color it was created with, so the figures
                  // below are filled in the annotation color like the triangle.
                  oBrush.Color = cFillColor;
                  
                  oPath.AddLine( 0.97f, 0.12f, 0.97f, 7.13f );
                  oPath.AddLine( 0.97f, 7.13f, 2.77f, 7.13f );
                  oPath.AddLine( 2.77f, 7.13f, 4.18f, 4.56f );
                  oPath.AddBezier( 4.18f, 4.56f, 4.58f, 3.82f, 4.98f, 2.95f, 5.29f, 2.16f );
                  oPath.AddLine( 5.29f, 2.16f, 5.31f, 2.16f );
                  oPath.AddBezier( 5.31f, 2.16f, 5.22f, 3.08f, 5.19f, 4.03f, 5.19f, 5.09f );
                  oPath.AddLine( 5.19f, 5.09f, 5.19f, 7.13f );
                  oPath.AddLine( 5.19f, 7.13f, 6.6f, 7.13f );
                  oPath.AddLine( 6.6f, 7.13f, 6.6f, 0.12f );
                  oPath.AddLine( 6.6f, 0.12f, 4.99f, 0.12f );
                  oPath.AddLine( 4.99f, 0.12f, 3.54f, 2.82f );
                  oPath.AddBezier( 3.54f, 2.82f, 3.13f, 3.58f, 2.68f, 4.48f, 2.36f, 5.30f );
                  oPath.AddLine( 2.36f, 5.30f, 2.32f, 5.30f );
                  oPath.AddBezier( 2.32f, 5.30f, 2.37f, 4.36f, 2.39f, 3.37f, 2.39f, 2.23f );
                  oPath.AddLine( 2.39f, 2.23f, 2.39f, 0.12f );
                  oPath.AddLine( 2.39f, 0.12f, 0.97f, 0.12f );
                  oPath.CloseFigure();
                  g.FillPath( oBrush, oPath );

                  oPath.Reset();

                  // The outer figure and the inner one beginning at (9.46,3.85) share one path and
                  // are filled by a single call.
                  oPath.AddBezier( 7.93f, 7.03f, 8.41f, 7.12f, 9.07f, 7.18f, 10.01f, 7.18f );
                  oPath.AddBezier( 10.01f, 7.18f, 10.96f, 7.18f, 11.64f, 6.99f, 12.1f, 6.61f );
                  oPath.AddBezier( 12.1f, 6.61f, 12.53f, 6.26f, 12.81f, 5.68f, 12.81f, 5f );
                  oPath.AddBezier( 12.81f, 5f, 12.81f, 4.3f, 12.6f, 3.72f, 12.2f, 3.33f );
                  oPath.AddBezier( 12.2f, 3.33f, 11.67f, 2.83f, 10.89f, 2.6f, 9.98f, 2.6f );
                  oPath.AddBezier( 9.98f, 2.6f, 9.78f, 2.6f, 9.6f, 2.61f, 9.46f, 2.64f );
                  oPath.AddLine( 9.46f, 2.64f, 9.46f, 0.12f );
                  oPath.AddLine( 9.46f, 0.12f, 7.93f, 0.12f );
                  oPath.AddLine( 7.93f, 0.12f, 7.93f, 7.03f );
                  oPath.CloseFigure();

                  oPath.AddBezier( 9.46f, 3.85f, 9.59f, 3.82f, 9.75f, 3.81f, 9.97f, 3.81f );
                  oPath.AddBezier( 9.97f, 3.81f, 10.79f, 3.81f, 11.29f, 4.24f, 11.29f, 4.94f );
                  oPath.AddBezier( 11.29f, 4.94f, 11.29f, 5.59f, 10.87f, 5.97f, 10.09f, 5.97f );
                  oPath.AddBezier( 10.09f, 5.97f, 9.78f, 5.97f, 9.57f, 5.95f, 9.46f, 5.92f );
                  oPath.AddLine( 9.46f, 5.92f, 9.46f, 3.85f );
                  oPath.CloseFigure();

                  g.FillPath( oBrush, oPath );
                  break;

               // Paragraph icon. Several Béziers have all their points on one vertical or
               // horizontal line and so draw straight segments.
               case KEY_NAME_PARAGRAPH:
                  nWidth = AP_PARAGRAPH_WIDTH;
                  nHeight = AP_PARAGRAPH_HEIGHT;
                  
                  oPen.Width = 0.59f;
                  oPen.MiterLimit = 4.0f;
                  oPen.StrokeLineJoin = PDFLineJoin.Round;
                  oPen.StrokeLineCap = PDFLineCap.Butt;
                  
                  oPath.AddBezier(0.52f, 14.81f, 1.36f, 19.69f, 6.83f, 19.71f, 10.61f, 19.43f);
                  // All four points share x 10.61, so this curve is a straight vertical edge from
                  // y 19.43 down to 0.37.
                  oPath.AddBezier(10.61f, 19.43f, 10.61f, 13.02f, 10.61f, 6.73f, 10.61f, 0.37f);
                  oPath.AddBezier(10.61f, 0.37f, 10.14f, 0.37f, 9.67f, 0.37f, 9.01f, 0.37f);
                  oPath.AddBezier(9.01f, 0.37f, 9.01f, 6.24f, 9.01f, 11.54f, 9.01f, 17.78f);
                  oPath.AddBezier(9.01f, 17.78f, 8.32f, 17.78f, 7.86f, 17.78f, 7.2f, 17.78f);
                  oPath.AddBezier(7.2f, 17.78f, 7.2f, 11.92f, 7.2f, 6.19f, 7.2f, 0.37f);
                  oPath.AddBezier(7.2f, 0.37f, 6.69f, 0.37f, 6.25f, 0.37f, 5.65f, 0.37f);
                  oPath.AddBezier(5.65f, 0.37f, 5.65f, 3.29f, 5.65f, 5.79f, 5.65f, 8.77f);
                  oPath.AddBezier(5.65f, 8.77f, 2.43f, 8.63f, -0.03f, 11.59f, 0.52f, 14.81f);
                  oPath.CloseFigure();
                  
                  g.DrawPath( oPen, oPath );
                  g.FillPath( oBrush, oPath );
                  break;

               // Check icon. From here on, each branch fills first and strokes second, so the full
               // outline lies above the fill, matching "f" followed by "S" in the strings.
               case KEY_NAME_CHECKMARK:
                  nWidth = AP_CHECKMARK_WIDTH;
                  nHeight = AP_CHECKMARK_HEIGHT;
                  
                  oPen.Width = 0.61f;
                  oPen.MiterLimit = 4.0f;
                  oPen.StrokeLineJoin = PDFLineJoin.Round;
                  oPen.StrokeLineCap = PDFLineCap.Butt;

                  // The segments mirror the string's "c", "y" and "v" operators. The "y" and "v"
                  // segments repeat a point as a control, as in the Note branch.
                  oPath.AddBezier(15.30f, 16.62f, 9.51f, 12.17f, 6.22f, 5.87f, 5.96f, 5.56f);
                  oPath.AddBezier(5.96f, 5.56f, 5.77f, 6.06f, 4.79f, 8.89f, 4.73f, 9.92f);
                  oPath.AddBezier(4.73f, 9.92f, 2.99f, 9.02f, 0.31f, 8.84f, 0.31f, 8.84f);
                  oPath.AddBezier(0.31f, 8.84f, 0.31f, 8.84f, 3.28f, 5.03f, 5.87f, 0.3f);
                  oPath.AddBezier(5.87f, 0.3f, 6.02f, 0.32f, 7.64f, 7.1f, 18.65f, 13.45f);
                  oPath.AddBezier(18.65f, 13.45f, 16.32f, 15.02f, 15.26f, 16.59f, 15.3f, 16.62f);
                  oPath.CloseFigure();
                  
                  g.FillPath(oBrush, oPath);
                  g.DrawPath(oPen, oPath);
                  break;

               // Circle icon: an outer and an inner figure in one path. Whether the inner one
               // leaves a hole depends on the path's fill mode, which is not set here.
               case KEY_NAME_CIRCLE:
                  nWidth = AP_CIRCLE_WIDTH;
                  nHeight = AP_CIRCLE_HEIGHT;
                  
                  oPen.Width = 0.6f;
                  oPen.MiterLimit = 4.0f;
                  oPen.StrokeLineJoin = PDFLineJoin.Round;
                  oPen.StrokeLineCap = PDFLineCap.Butt;

                  oPath.AddBezier(9.97f, 19.59f, 4.68f, 19.59f, 0.4f, 15.28f, 0.4f, 9.97f);
                  oPath.AddBezier(0.4f, 9.97f, 0.4f, 4.66f, 4.68f, 0.36f, 9.97f, 0.36f);
                  oPath.AddBezier(9.97f, 0.36f, 15.26f, 0.36f, 19.55f, 4.66f, 19.55f, 9.97f);
                  oPath.AddBezier(19.55f, 9.97f, 19.55f, 15.28f, 15.26f, 19.59f, 9.97f, 19.59f);
                  oPath.CloseFigure();

                  oPath.AddBezier(9.97f, 3.4f, 6.36f, 3.4f, 3.42f, 6.34f, 3.42f, 9.97f);
                  oPath.AddBezier(3.42f, 9.97f, 3.42f, 13.6f, 6.36f, 16.55f, 9.97f, 16.55f);
                  oPath.AddBezier(9.97f, 16.55f, 13.59f, 16.55f, 16.52f, 13.6f, 16.52f, 9.97f);
                  oPath.AddBezier(16.52f, 9.97f, 16.52f, 6.34f, 13.59f, 3.4f, 9.97f, 3.4f);
                  oPath.CloseFigure();

                  g.FillPath(oBrush, oPath);
                  g.DrawPath(oPen, oPath);
                  break;

               // Cross icon: the same twelve vertices as AP_CROSS_N, filled and then stroked.
               case KEY_NAME_CROSS:
                  nWidth = AP_CROSS_WIDTH;
                  nHeight = AP_CROSS_HEIGHT;

                  oPen.Width = 0.59f;
                  oPen.MiterLimit = 4.0f;
                  oPen.StrokeLineJoin = PDFLineJoin.Round;
                  oPen.StrokeLineCap = PDFLineCap.Butt;

                  oPath.AddLines(new BBPointF[] {
                                    new BBPointF(19.49f, 17.4f),
                                    new BBPointF(17.46f, 19.43f),
                                    new BBPointF(9.98f, 11.96f),
                                    new BBPointF(2.57f, 19.38f),
                                    new BBPointF(0.54f, 17.35f),
                                    new BBPointF(7.95f, 9.93f),
                                    new BBPointF(0.53f, 2.51f),
                                    new BBPointF(2.56f, 0.48f),
                                    new BBPointF(9.98f, 7.9f),
                                    new BBPointF(17.45f, 0.43f),
                                    new BBPointF(19.48f, 2.46f),
                                    new BBPointF(12.01f, 9.93f),
                                    new BBPointF(19.49f, 17.4f)
                                 });
                  oPath.CloseFigure();

                  g.FillPath(oBrush, oPath);
                  g.DrawPath(oPen, oPath);
                  break;

               // Right-arrow icon, 20 by 14: nine vertices plus the closing point.
               case KEY_NAME_RIGHTARROW:
                  nWidth = AP_RIGHTARROW_WIDTH;
                  nHeight = AP_RIGHTARROW_HEIGHT;

                  oPen.Width = 0.59f;
                  oPen.MiterLimit = 4.0f;
                  oPen.StrokeLineJoin = PDFLineJoin.Round;
                  oPen.StrokeLineCap = PDFLineCap.Butt;

                  oPath.AddLines(new BBPointF[] {
                                    new BBPointF(12.89f, 13.65f),
                                    new BBPointF( 9.12f, 13.65f),
                                    new BBPointF(14.45f,  8.32f),
                                    new BBPointF( 0.34f,  8.32f),
                                    new BBPointF( 0.34f,  5.65f),
                                    new BBPointF(14.45f,  5.65f),
                                    new BBPointF( 9.12f,  0.31f),
                                    new BBPointF(12.89f,  0.31f),
                                    new BBPointF(19.56f,  6.98f),
                                    new BBPointF(12.89f, 13.65f)
                                 });
                  oPath.CloseFigure();

                  g.FillPath(oBrush, oPath);
                  g.DrawPath(oPen, oPath);
                  break;

               // Right-pointer icon: four vertices, with the closing point repeating the first.
               case KEY_NAME_RIGHTPOINTER:
                  nWidth = AP_RIGHTPOINTER_WIDTH;
                  nHeight = AP_RIGHTPOINTER_HEIGHT;
                  
                  oPen.Width = 0.59f;
                  oPen.MiterLimit = 4.0f;
                  oPen.StrokeLineJoin = PDFLineJoin.Round;
                  oPen.StrokeLineCap = PDFLineCap.Butt;

                  oPath.AddLines(new BBPointF[] {
                                                   new BBPointF(19.17f,  8.42f),
                                                   new BBPointF( 0.61f, 16.25f),
                                                   new BBPointF( 3.93f,  8.42f),
                                                   new BBPointF( 0.61f,  0.59f),
                                                   new BBPointF(19.17f,  8.42f)
                                                });
                  oPath.CloseFigure();

                  g.FillPath(oBrush, oPath);
                  g.DrawPath(oPen, oPath);
                  break;

               // Star icon, 20 by 19: ten vertices, the last point returning to the top at
               // (9.96,18.61).
               case KEY_NAME_STAR:
                  nWidth = AP_STAR_WIDTH;
                  nHeight = AP_STAR_HEIGHT;

                  oPen.Width = 0.59f;
                  oPen.MiterLimit = 4.0f;
                  oPen.StrokeLineJoin = PDFLineJoin.Round;
                  oPen.StrokeLineCap = PDFLineCap.Butt;

                  oPath.AddLines(new BBPointF[] {
                                     new BBPointF(9.96f, 18.61f),
                                     new BBPointF(12.93f, 12.6f),
                                     new BBPointF(19.56f, 11.64f),
                                     new BBPointF(14.76f, 6.96f),
                                     new BBPointF(15.89f, 0.36f),
                                     new BBPointF(9.96f, 3.47f),
                                     new BBPointF(4.04f, 0.36f),
                                     new BBPointF(5.17f, 6.96f),
                                     new BBPointF(0.37f, 11.64f),
                                     new BBPointF(7f, 12.6f),
                                     new BBPointF(9.96f, 18.61f)
                                  });
                  oPath.CloseFigure();

                  g.FillPath(oBrush, oPath);
                  g.DrawPath(oPen, oPath);
                  break;

               // Up-arrow icon, 19 by 20: seven vertices plus the closing point.
               case KEY_NAME_UPARROW:
                  nWidth = AP_UPARROW_WIDTH;
                  nHeight = AP_UPARROW_HEIGHT;

                  oPen.Width = 0.59f;
                  oPen.MiterLimit = 4.0f;
                  oPen.StrokeLineJoin = PDFLineJoin.Round;
                  oPen.StrokeLineCap = PDFLineCap.Butt;

                  oPath.AddLines(new BBPointF[] {
                                    new BBPointF(0.42f, 7.29f),
                                    new BBPointF(9.38f, 19.64f),
                                    new BBPointF(18.59f, 7.29f),
                                    new BBPointF(12.75f, 7.84f),
                                    new BBPointF(12.75f, 0.36f),
                                    new BBPointF(6.13f, 0.36f),
                                    new BBPointF(6.13f, 7.84f),
                                    new BBPointF(0.42f, 7.29f)
                                 });
                  oPath.CloseFigure();

                  g.FillPath(oBrush, oPath);
                  g.DrawPath(oPen, oPath);
                  break;

               // Up-left-arrow icon, 17 by 17: seven vertices plus the closing point.
               case KEY_NAME_UPLEFTARROW:
                  nWidth = AP_UPLEFTARROW_WIDTH;
                  nHeight = AP_UPLEFTARROW_HEIGHT;

                  oPen.Width = 0.59f;
                  oPen.MiterLimit = 4.0f;
                  oPen.StrokeLineJoin = PDFLineJoin.Round;
                  oPen.StrokeLineCap = PDFLineCap.Butt;

                  oPath.AddLines(new BBPointF[] {
                                    new BBPointF(2.93f,  1.36f),
                                    new BBPointF(0.41f, 16.55f),
                                    new BBPointF(15.78f, 14.2f),
                                    new BBPointF(11.25f, 10.47f),
                                    new BBPointF(16.61f,  5.11f),
                                    new BBPointF(11.93f,  0.43f),
                                    new BBPointF( 6.57f,  5.79f),
                                    new BBPointF( 2.93f,  1.36f)
                                 });
                  oPath.CloseFigure();

                  g.FillPath(oBrush, oPath);
                  g.DrawPath(oPen, oPath);
                  break;
            }

            // Writes the icon-sized box back to both Rect and the annotation, keeping X and Y, so
            // drawing changes the annotation's size. Example: Name Star gives width 20 and height
            // 19.
            Rect = m_oAnnotationText.m_rRectBox = new BBRectangleF( m_oAnnotationText.m_rRectBox.X, m_oAnnotationText.m_rRectBox.Y, nWidth, nHeight );

            // The path, brush and pen were created in this call and are used only here, so they
            // are disposed at its end.
            oPath.Dispose();
            oBrush.Dispose();
            oPen.Dispose();
         }
      }
   }
}
