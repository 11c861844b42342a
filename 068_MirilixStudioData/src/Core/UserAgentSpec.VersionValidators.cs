namespace Mirilix.Studio.Data.Core
{
	using System.Collections.Generic;
	using System.Linq;

	class RequireAll : IUserAgentValidator
	{
		private ICollection<IUserAgentValidator> validators;

		public RequireAll(ICollection<IUserAgentValidator> validators)
		{
			this.validators = validators;
		}

		public bool Validate(UserAgentSpec userAgent)
		{
			// Every validator must pass; All returns true for an empty collection, and it stops at
			// the first failure.
			return validators.All(v => v.Validate(userAgent));
		}
	}

	/// <summary>
	/// A client passes only if it names one of the listed products and none of the listed
	/// product/version-token pairs matches.
	/// </summary>
	class StudioEnterpriseUserAgentValidator : RequireAll
	{
		public StudioEnterpriseUserAgentValidator()
			:
			base(new IUserAgentValidator[] { new RequireAny(new IUserAgentValidator[] { 
			new ProductSpecified("Studio_Server"), 
			new ProductSpecified("Studio_Enterprise"), 
			new ProductSpecified("Studio_Server_x64"), 
			new ProductSpecified("Studio_Enterprise_x64"), 
			new ProductSpecified("SpaceAdminPlugin")
			}), 
			
			new RequireComplement(new RequireAny(new IUserAgentValidator[] { 
			new ProductVersionTokenIsMemberOf("Studio_Server", new string[] { "4.0", "4.0 Beta1" }), 
			new ProductVersionTokenIsMemberOf("Studio_Enterprise", new string[] { "4.0", "4.0 Beta1" }),
			new ProductVersionTokenIsMemberOf("SpaceAdminPlugin", new string[] { "3.1", "3.1 Beta1" })
			}))
			}) { }
	}

	class ProductVersionIsMemberOf : IUserAgentValidator
	{
		private string productNameOrToken;
		private ICollection<int> acceptedMajorVersions;

		public ProductVersionIsMemberOf(string productToken, ICollection<int> acceptedMajorVersions)
		{
			this.productNameOrToken = productToken;
			this.acceptedMajorVersions = acceptedMajorVersions;
		}

		public bool Validate(UserAgentSpec userAgent)
		{
			// Passes when the product's major version equals any accepted value; an empty
			// collection never passes.
			return acceptedMajorVersions.Any(v => userAgent.ProductMajorVersionEquals(productNameOrToken, v));
		}
	}

	class ProductSpecified : IUserAgentValidator
	{
		private string productNameOrToken;

		public ProductSpecified(string productToken)
		{
			productNameOrToken = productToken;
		}

		public bool Validate(UserAgentSpec userAgent)
		{
			return userAgent.HasProduct(productNameOrToken);
		}
	}

	class ProductVersionTokenIsMemberOf : IUserAgentValidator
	{
		private string productNameOrToken;
		private ICollection<string> tokenWhitelist;
		public ProductVersionTokenIsMemberOf(string productToken, ICollection<string> tokenWhitelist)
		{
			this.tokenWhitelist = tokenWhitelist;
			this.productNameOrToken = productToken;
		}

		public bool Validate(UserAgentSpec userAgent)
		{
			// HasProduct is checked first so that GetProductSpec is only called for a product that
			// is present. Token matching ignores case under the current culture.
			return userAgent.HasProduct(productNameOrToken) && tokenWhitelist.Any(token => token.Equals(userAgent.GetProductSpec(productNameOrToken).VersionToken, System.StringComparison.CurrentCultureIgnoreCase));
		}
	}

	class RequireComplement : IUserAgentValidator
	{
		private IUserAgentValidator item;

		public RequireComplement(IUserAgentValidator validator)
		{
			this.item = validator;
		}

		public bool Validate(UserAgentSpec userAgent)
		{
			// Inverts the wrapped result, with no extra condition of its own.
			return item.Validate(userAgent) == false;
		}
	}

	public class VersionSpec : System.IComparable<VersionSpec>, System.IComparable<string>, System.IEquatable<VersionSpec>, System.IEquatable<string>
	{
		private int[] numericParts;
		private string versionString;
		private string numericPrefix;
		private string suffix;

		/// <summary>
		/// Creates a <see cref="VersionSpec"/> from a version string
		/// </summary>
		/// <param name="versionString">A typical version string, e.g. "1.0.0"</param>
		/// <exception cref="System.FormatException" />
		/// <returns>A <see cref="VersionSpec"/> instance</returns>
		public static VersionSpec Parse(string versionString)
		{
			return new VersionSpec(versionString);
		}

		/// <summary>
		/// Creates a <see cref="VersionSpec"/> from a version string
		/// </summary>
		/// <param name="versionString">A typical version string, e.g. "1.0.0"</param>
		/// <returns>true if version string is valid and result was populated with VersionSpec, otherwise false</returns>
		public static bool TryParse(string versionString, ref VersionSpec result)
		{
			// Any exception from the constructor, such as a FormatException or OverflowException
			// from int.Parse, becomes false; result is then left as the caller passed it.
			try
			{
				result = new VersionSpec(versionString);
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// The full version string, as used to create the instance of this VersionSpec
		/// </summary>
		public string VersionString
		{
			get { return this.versionString; }
			private set { this.versionString = value; }
		}

		private VersionSpec(string versionString)
		{
			this.VersionString = versionString.ToLower();

			System.Func<char, bool> numeric = char.IsDigit;
			System.Func<char, bool> symbols = a => a == '.';
			System.Func<char, bool> numericOrSymbols = a => numeric(a) || symbols(a);

			// Only '.' and digits count toward the prefix, so "2.5.9beta3" yields prefix "2.5.9"
			// and suffix "beta3"; the suffix never takes part in comparison or hashing.
			this.NumericPrefix = new string(this.VersionString.TakeWhile(numericOrSymbols).ToArray());
			// Suffix is taken from the constructor argument, not the lowered VersionString, so it
			// keeps the caller's casing.
			this.Suffix = new string(versionString.SkipWhile(numericOrSymbols).ToArray());

			// truncate numericparts so that "1.2.0" is equal to "1.2"
			this.numericParts = this.NumericPrefix.Split('.')
				.Select(s => { return int.Parse(s); })
				.Reverse()
				.SkipWhile(i => { return i == 0; })
				.Reverse().ToArray();
		}

		/// <summary>
		/// The numeric part of this <see cref="VersionSpec"/>, e.g. "2.5.9"
		/// </summary>
		public string NumericPrefix
		{
			get { return this.numericPrefix; }
			private set { this.numericPrefix = value; }
		}

		/// <summary>
		/// The non-numeric part of this <see cref="VersionSpec"/>, e.g. "beta3"
		/// </summary>
		public string Suffix
		{
			get { return this.suffix; }
			private set { this.suffix = value; }
		}

		/// <summary>
		/// The Major portion of this <see cref="VersionSpec"/>'s <see cref="NumericPrefix"/> - 0.0.0.0 if not specified 
		/// </summary>
		public int MajorVersion
		{
			get { return this.GetNumericPart(0); }
		}

		/// <summary>
		/// The Minor portion of this <see cref="VersionSpec"/>'s <see cref="NumericPrefix"/> - 0.0.0.0 if not specified 
		/// </summary>
		public int MinorVersion
		{
			get { return this.GetNumericPart(1); }
		}

		/// <summary>
		/// The Sub-Minor portion of this <see cref="VersionSpec"/>'s <see cref="NumericPrefix"/> - 0.0.0.0 if not specified 
		/// </summary>
		public int SubMinorVersion
		{
			get { return this.GetNumericPart(2); }
		}

		/// <summary>
		/// The number of valid numeric parts separated by periods in this <see cref="VersionSpec"/>
		/// </summary>
		public int NumNumericParts
		{
			get { return this.numericParts.Length; }
		}

		/// <summary>
		/// Gets the numeric part specified by index in this <see cref="VersionSpec"/>'s <see cref="NumericPrefix"/>, where index is zero-based
		/// </summary>
		/// <param name="index">The zero-based index of the part to retrieve</param>
		/// <returns>An integer equal to the value of the part specified</returns>
		public int GetNumericPart(int index)
		{
			// Indexes past the trimmed parts read as 0, so "3" reports MinorVersion 0, the same as
			// "3.0".
			if (index >= this.NumNumericParts)
			{
				return 0;
			}
			return this.numericParts[index];
		}

		public int CompareTo(VersionSpec other)
		{
			// compare each numeric part one at a time
			for (int i = 0, maxNumParts = System.Math.Max(this.NumNumericParts, other.NumNumericParts); i < maxNumParts; i++)
			{
				int partCompareResult = this.GetNumericPart(i).CompareTo(other.GetNumericPart(i));

				if (partCompareResult != 0)
				{
					return partCompareResult;
				}
			}

			// fully numeric version strings are equal if we made it here
			return 0;
		}

		public int CompareTo(string other)
		{
			// If other fails to parse, the comparison falls back to "0", which has no numeric
			// parts; so an unparsable string compares equal to "0" or "0.0" and lower than "1".
			VersionSpec result = new VersionSpec("0");

			VersionSpec.TryParse(other, ref result);

			return this.CompareTo(result);
		}

		public bool Equals(VersionSpec other)
		{
			return this.CompareTo(other) == 0;
		}

		public bool Equals(string other)
		{
			return this.CompareTo(other) == 0;
		}

		public override bool Equals(object obj)
		{
			if (obj is VersionSpec)
			{
				return this.Equals(obj as VersionSpec);
			}
			if (obj is string)
			{
				return this.Equals(obj as string);
			}
			return base.Equals(obj);
		}

		public override int GetHashCode()
		{
			int hash = 17;
			// Hashes only the trimmed numeric parts, matching Equals: "1.2.0" and "1.2" both hash
			// from {1, 2}. Suffixes are ignored, so "2.0beta" and "2.0" hash the same.
			foreach (int part in this.numericParts)
			{
				// unchecked lets the running hash wrap on overflow instead of throwing in a
				// checked build.
				hash = unchecked(hash * 31 + part);
			}
			return hash;
		}

		public static bool operator < (VersionSpec a, VersionSpec b)
		{
			return a.CompareTo(b) < 0;
		}

		public static bool operator > (VersionSpec a, VersionSpec b)
		{
			return a.CompareTo(b) > 0;
		}

		public static bool operator <= (VersionSpec a, VersionSpec b)
		{
			return a.CompareTo(b) <= 0;
		}

		public static bool operator >= (VersionSpec a, VersionSpec b)
		{
			return a.CompareTo(b) >= 0;
		}

		public static bool operator == (VersionSpec a, VersionSpec b)
		{
			return a.CompareTo(b) == 0;
		}

		public static bool operator != (VersionSpec a, VersionSpec b)
		{
			return a.CompareTo(b) != 0;
		}

		public static bool operator < (VersionSpec a, string b)
		{
			return a.CompareTo(b) < 0;
		}

		public static bool operator > (VersionSpec a, string b)
		{
			return a.CompareTo(b) > 0;
		}

		public static bool operator <= (VersionSpec a, string b)
		{
			return a.CompareTo(b) <= 0;
		}

		public static bool operator >= (VersionSpec a, string b)
		{
			return a.CompareTo(b) >= 0;
		}

		public static bool operator == (VersionSpec a, string b)
		{
			return a.CompareTo(b) == 0;
		}

		public static bool operator != (VersionSpec a, string b)
		{
			return a.CompareTo(b) != 0;
		}

		public static bool operator < (string a, VersionSpec b)
		{
			// Mirrors onto the VersionSpec-first overloads with the sides swapped: "a < b" is the
			// same as "b > a".
			return b > a;
		}

		public static bool operator > (string a, VersionSpec b)
		{
			return b < a;
		}

		public static bool operator <= (string a, VersionSpec b)
		{
			return b >= a;
		}

		public static bool operator >= (string a, VersionSpec b)
		{
			return b <= a;
		}

		public static bool operator == (string a, VersionSpec b)
		{
			return b == a;
		}

		public static bool operator != (string a, VersionSpec b)
		{
			return b != a;
		}
	}
}
