/*
 * Declares a read-only view of an XFA template container. It covers access, anchoring, border,
 * caption, column span, alignment, layout, locale and presence. It also covers position, size with
 * minimum and maximum bounds, and growability flags.
 */
namespace Mirilix.XFA.Interfaces {
  using Mirilix.XFA.DOMTemplate;

        /// <summary>
        /// Defines an XFA Template object that is a Container.
        /// </summary>
        public interface IContainer {
            Access Access { get; }

            AnchorType AnchorType { get; }

            IBorder Border { get; }

            ICaption Caption { get; }

            IInteger ColSpan { get; }

            Measurement H { get; }

            HAlign HAlign { get; }

            /// <summary>
            /// The two growability flags sit beside a separate validity flag, and only getters are
            /// declared.
            /// </summary>
            bool IsGrowableHeight { get; }
            bool IsGrowableStateValid { get; }
            bool IsGrowableWidth { get; }

            Layout Layout { get; }

            string Locale { get; }

            Measurement MaxH { get; }
            Measurement MaxW { get; }

            Measurement MinH { get; }
            Measurement MinW { get; }

            Presence Presence { get; }

            Measurement W { get; }

            Measurement X { get; }
            Measurement Y { get; }
        }
}
