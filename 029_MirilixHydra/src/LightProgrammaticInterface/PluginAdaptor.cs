/*
 * Exposes an APluginAdaptor through the IPluginAdaptor interface; as a MarshalByRefObject it is
 * passed across application domain boundaries by reference rather than copied. Nearly every member
 * reads or writes straight through to the wrapped adaptor. Enum properties convert between the two
 * namespaces' enums by numeric value, and page sizes go out wrapped in PageSizeWrapper, which the
 * PageSize setter unwraps again. ClosestPageSize ranks the wrapped page list by leftover area, and
 * the two PageSizeEnum setters turn an enum value into one predefined page size, from the standard
 * set or the HEIDI_ set.
 */
using System;
using Mirilix.Adaptors;

namespace Mirilix.Hydra.LightProgrammaticInterface
{
	internal class PluginAdaptor : MarshalByRefObject, IPluginAdaptor
	{
		/// <summary>
		/// The wrapped adaptor that every member delegates to; the constructor stores it as given,
		/// so if it is null every member call throws NullReferenceException.
		/// </summary>
		APluginAdaptor m_oSelf;

		public PluginAdaptor(APluginAdaptor pSelf)
		{
			m_oSelf = pSelf;
		}
		#region IPluginAdaptor Members

		/// <summary>
		/// The typed getters and Set pass the key through unchanged, so what a missing key or a
		/// mismatched type yields is decided by the wrapped adaptor.
		/// </summary>
		public bool GetBool(string pKey)
		{
			return m_oSelf.GetBool(pKey);
		}

		public double GetDouble(string pKey)
		{
			return m_oSelf.GetDouble(pKey);
		}

		public int GetInt(string pKey)
		{
			return m_oSelf.GetInt(pKey);
		}

		public object Get(string pKey)
		{
			return m_oSelf.Get(pKey);
		}

		public string GetString(string pKey)
		{
			return m_oSelf.GetString(pKey);
		}

		public void Set(string pKey, object pVal)
		{
			m_oSelf.Set(pKey, pVal);
		}

		/// <summary>
		/// Both directions are plain enum casts, which convert by underlying numeric value: the two
		/// BbOrientation enums must keep the same value for each member, and a value with no match
		/// passes through as an undefined member instead of failing.
		/// </summary>
		public BbOrientation Orientation
		{
			get
			{
				return (BbOrientation)m_oSelf.Orientation;
			}
			set
			{
				m_oSelf.Orientation = (Mirilix.Adaptors.BbOrientation)value;
			}
		}

		/// <summary>
		/// Converted by numeric value in both directions, under the same rule as Orientation.
		/// </summary>
		public BbScaleType ScaleType
		{
			get
			{
				return (BbScaleType)m_oSelf.ScaleType;
			}
			set
			{
				m_oSelf.ScaleType = (Mirilix.Adaptors.BbScaleType)value;
			}
		}

		public double CustomScale
		{
			get
			{
				return m_oSelf.CustomScale;
			}
			set
			{
				m_oSelf.CustomScale = value;
			}
		}

		public bool TransferHyperlinks
		{
			get
			{
				return m_oSelf.TransferHyperlinks;
			}
			set
			{
				m_oSelf.TransferHyperlinks = value;
			}
		}

		public bool TransferFileProperties
		{
			get
			{
				return m_oSelf.TransferFileProperties;
			}
			set
			{
				m_oSelf.TransferFileProperties = value;
			}
		}

		public bool TransferBookmarks
		{
			get
			{
				return m_oSelf.TransferBookmarks;
			}
			set
			{
				m_oSelf. TransferBookmarks = value;
			}
		}

		public string AppName
		{
			get
			{
				return m_oSelf.AppName;
			}
		}

		public object NativeApp
		{
			get
			{
				return m_oSelf.NativeApp;
			}
		}

		/// <summary>
		/// Each read builds a new array with a new wrapper per page, in the order of the wrapped
		/// list; an empty list gives an empty array, and replacing elements of the result does not
		/// change the wrapped list.
		/// </summary>
		public IPageSize[] PageSizes
		{
			get
			{
				PageSize[] pl = m_oSelf.PageSizes;
				PageSizeWrapper[] plw = new PageSizeWrapper[pl.Length];
				for (int i = 0; i < pl.Length; i++ )
				{
					plw[i] = new PageSizeWrapper(pl[i]);
				}
				return plw;
			}
		}

		/// <summary>
		/// Scales the requested width:height shape to touch the edges of each page and measures the
		/// page area left uncovered; the page with the smallest leftover wins. If the target ratio
		/// is at least as wide as the page's, it is fitted to the page width and the leftover is a
		/// strip of height h minus w*height/width; otherwise it is fitted to the page height and
		/// the leftover is a strip of width w minus h*width/height. Because this is absolute area,
		/// among pages of the same shape the smallest one wins.
		/// </summary>
		public IPageSize ClosestPageSize(float width, float height)
		{
			double targetForm = width/height;
			double targetFormReverse = height/width;
			// The starting bound is float.MaxValue, so a leftover of that size or more is never
			// chosen; NaN results fail both comparisons below and are skipped.
			double maxOverlapp = float.MaxValue;
			int index = -1;
			PageSize[] pl = m_oSelf.PageSizes;
			for (int i = 0; i < pl.Length; i++)
			{
				double w = pl[i].Width;
				double h = pl[i].Height;
				double form = w/h;
				double diffInX;
				// Example: a square target (width = height = 1) on a 210 x 297 page has targetForm
				// 1 and form about 0.707, so this branch applies and gives (297 - 210*1) * 210 =
				// 18270; a 297 x 420 page gives (420 - 297) * 297 = 36531, so the 210 x 297 page
				// is kept.
				if (targetForm >= form )
				{
					//vertical 
					diffInX = (h - w*targetFormReverse) * w;
				}
				else
				{
					// horizontal
					diffInX = (w - h*targetForm) * h;
				}
				// An exact ratio match gives zero and is accepted; any negative result is skipped.
				// Ties keep the earlier page in the list.
				if (diffInX < maxOverlapp && diffInX >= 0 )
				{
					maxOverlapp = diffInX;
					index = i;
				}
			}
			// Null when no page left a non-negative remainder, including when the list is empty.
			if (index != -1)
			{
				return new PageSizeWrapper(pl[index]);
			}
			return null;
		}

		/// <summary>
		/// Assigned straight to the wrapped adaptor without going through PageSizeWrapper, so
		/// setting a custom size needs no wrapper.
		/// </summary>
		public void SetCustomPageSize(string name, double width, double height)
		{
			m_oSelf.PageSize = Mirilix.Adaptors.PageSize.CustomPageSize(name, width, height);
		}

		public IPageSize PageSize
		{
			set
			{
				// Only a PageSizeWrapper can be assigned: any other IPageSize implementation, or
				// null, makes the as-cast null and reading self then throws
				// NullReferenceException. Wrappers returned by PageSizes, ClosestPageSize or this
				// getter qualify.
				m_oSelf.PageSize = (value as PageSizeWrapper).self;
			}
			get
			{
				// A new wrapper on every read, so two reads never return the same wrapper object.
				return new PageSizeWrapper(m_oSelf.PageSize);
			}
		}

		/// <summary>
		/// Write-only: each listed value assigns the predefined Mirilix.Adaptors.PageSize of the
		/// same name, and a new enum member needs its own case here or setting it falls to default.
		/// </summary>
		public PageSizeEnum PageSizeEnum
		{
			set
			{
				switch (value)
				{
					case PageSizeEnum.Letter:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.Letter;
						break;
					case PageSizeEnum.Tabloid:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.Tabloid;
						break;
					case PageSizeEnum.Ledger:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.Ledger;
						break;
					case PageSizeEnum.Legal:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.Legal;
						break;
					case PageSizeEnum.Executive:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.Executive;
						break;
					case PageSizeEnum.ANSI_A:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.ANSI_A;
						break;
					case PageSizeEnum.ANSI_B:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.ANSI_B;
						break;
					case PageSizeEnum.ANSI_C:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.ANSI_C;
						break;
					case PageSizeEnum.ANSI_D:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.ANSI_D;
						break;
					case PageSizeEnum.ANSI_E:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.ANSI_E;
						break;
					case PageSizeEnum.ANSI_J4:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.ANSI_J4;
						break;
					case PageSizeEnum.ANSI_J6:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.ANSI_J6;
						break;
					case PageSizeEnum.ARCH_C:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.ARCH_C;
						break;
					case PageSizeEnum.ARCH_D:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.ARCH_D;
						break;
					case PageSizeEnum.ARCH_E:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.ARCH_E;
						break;
					case PageSizeEnum.ARCH_E1:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.ARCH_E1;
						break;
					case PageSizeEnum.ISO_A0:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.ISO_A0;
						break;
					case PageSizeEnum.ISO_A1:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.ISO_A1;
						break;
					case PageSizeEnum.ISO_A2:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.ISO_A2;
						break;
					case PageSizeEnum.ISO_A3:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.ISO_A3;
						break;
					case PageSizeEnum.ISO_A4:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.ISO_A4;
						break;
					case PageSizeEnum.BIND_ANSI_D:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.BIND_ANSI_D;
						break;
					case PageSizeEnum.BIND_ARCH_D:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.BIND_ARCH_D;
						break;
					case PageSizeEnum.BIND_ANSI_E:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.BIND_ANSI_E;
						break;
					case PageSizeEnum.BIND_ARCH_E:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.BIND_ARCH_E;
						break;
					case PageSizeEnum.ARCH_E1_H:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.ARCH_E1_H;
						break;
					case PageSizeEnum.ISO_A0_24:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.ISO_A0_24;
						break;
					case PageSizeEnum.ISO_A0_26:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.ISO_A0_26;
						break;
					case PageSizeEnum.ISO_B0:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.ISO_B0;
						break;
					case PageSizeEnum.ISO_B1:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.ISO_B1;
						break;
					case PageSizeEnum.ISO_B2:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.ISO_B2;
						break;
					case PageSizeEnum.ISO_B3:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.ISO_B3;
						break;
					case PageSizeEnum.ISO_B4:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.ISO_B4;
						break;
					case PageSizeEnum.ISO_C0:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.ISO_C0;
						break;
					case PageSizeEnum.ISO_C1:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.ISO_C1;
						break;
					case PageSizeEnum.ISO_C2:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.ISO_C2;
						break;
					case PageSizeEnum.ISO_C3:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.ISO_C3;
						break;
					case PageSizeEnum.ISO_C4:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.ISO_C4;
						break;

                    case PageSizeEnum.ARCH_A:
                        m_oSelf.PageSize = Mirilix.Adaptors.PageSize.ARCH_A;
                        break;
                    case PageSizeEnum.ARCH_B:
                        m_oSelf.PageSize = Mirilix.Adaptors.PageSize.ARCH_B;
                        break;

                    case PageSizeEnum.SLIDE:
                        m_oSelf.PageSize = Mirilix.Adaptors.PageSize.SLIDE;
						break;

					// Unlisted values, including numbers outside the enum, leave the current page
					// size unchanged without an error.
					default:
						break;

				}
			}
		}

		/// <summary>
		/// Same enum, but the ANSI, ARCH and ISO members map to the HEIDI_ predefined sizes, while
		/// Letter, Tabloid, Ledger, Legal, Executive and SLIDE map to the same sizes as
		/// PageSizeEnum; write-only as well.
		/// </summary>
		public PageSizeEnum PageSizeEnumHeidi
		{
			set
			{
				switch (value)
				{
					case PageSizeEnum.Letter:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.Letter;
						break;
					case PageSizeEnum.Tabloid:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.Tabloid;
						break;
					case PageSizeEnum.Ledger:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.Ledger;
						break;
					case PageSizeEnum.Legal:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.Legal;
						break;
					case PageSizeEnum.Executive:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.Executive;
						break;
					case PageSizeEnum.ANSI_A:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.HEIDI_ANSI_A;
						break;
					case PageSizeEnum.ANSI_B:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.HEIDI_ANSI_B;
						break;
					case PageSizeEnum.ANSI_C:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.HEIDI_ANSI_C;
						break;
					case PageSizeEnum.ANSI_D:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.HEIDI_ANSI_D;
						break;
					case PageSizeEnum.ANSI_E:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.HEIDI_ANSI_E;
						break;
					case PageSizeEnum.ANSI_J4:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.HEIDI_ANSI_J4;
						break;
					case PageSizeEnum.ANSI_J6:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.HEIDI_ANSI_J6;
						break;
                    case PageSizeEnum.ARCH_A:
                        m_oSelf.PageSize = Mirilix.Adaptors.PageSize.HEIDI_ARCH_A;
                        break;
                    case PageSizeEnum.ARCH_B:
                        m_oSelf.PageSize = Mirilix.Adaptors.PageSize.HEIDI_ARCH_B;
                        break;
					case PageSizeEnum.ARCH_C:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.HEIDI_ARCH_C;
						break;
					case PageSizeEnum.ARCH_D:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.HEIDI_ARCH_D;
						break;
					case PageSizeEnum.ARCH_E:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.HEIDI_ARCH_E;
						break;
					case PageSizeEnum.ARCH_E1:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.HEIDI_ARCH_E1;
						break;
					case PageSizeEnum.ARCH_E1_H:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.HEIDI_ARCH_E1_H;
						break;
					case PageSizeEnum.ISO_A0:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.HEIDI_ISO_A0;
						break;
					case PageSizeEnum.ISO_A1:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.HEIDI_ISO_A1;
						break;
					case PageSizeEnum.ISO_A2:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.HEIDI_ISO_A2;
						break;
					case PageSizeEnum.ISO_A3:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.HEIDI_ISO_A3;
						break;
					case PageSizeEnum.ISO_A4:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.HEIDI_ISO_A4;
						break;
					case PageSizeEnum.BIND_ANSI_D:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.HEIDI_BIND_ANSI_D;
						break;
					case PageSizeEnum.BIND_ARCH_D:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.HEIDI_BIND_ARCH_D;
						break;
					case PageSizeEnum.BIND_ANSI_E:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.HEIDI_BIND_ANSI_E;
						break;
					case PageSizeEnum.BIND_ARCH_E:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.HEIDI_BIND_ARCH_E;
						break;
					case PageSizeEnum.ISO_A0_24:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.HEIDI_ISO_A0_24;
						break;
					case PageSizeEnum.ISO_A0_26:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.HEIDI_ISO_A0_26;
						break;
					case PageSizeEnum.ISO_B0:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.HEIDI_ISO_B0;
						break;
					case PageSizeEnum.ISO_B1:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.HEIDI_ISO_B1;
						break;
					case PageSizeEnum.ISO_B2:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.HEIDI_ISO_B2;
						break;
					case PageSizeEnum.ISO_B3:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.HEIDI_ISO_B3;
						break;
					case PageSizeEnum.ISO_B4:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.HEIDI_ISO_B4;
						break;
					case PageSizeEnum.ISO_C0:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.HEIDI_ISO_C0;
						break;
					case PageSizeEnum.ISO_C1:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.HEIDI_ISO_C1;
						break;
					case PageSizeEnum.ISO_C2:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.HEIDI_ISO_C2;
						break;
					case PageSizeEnum.ISO_C3:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.HEIDI_ISO_C3;
						break;
					case PageSizeEnum.ISO_C4:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.HEIDI_ISO_C4;
						break;
					case PageSizeEnum.SLIDE:
						m_oSelf.PageSize = Mirilix.Adaptors.PageSize.SLIDE;
						break;
					// As in PageSizeEnum, other values leave the page size as it was.
					default:
						break;

				}
			}
		}
		#endregion
	}
}
