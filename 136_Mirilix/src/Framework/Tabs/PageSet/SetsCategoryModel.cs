using System;

namespace Mirilix.Framework.Tabs.PageSet
{
    /// <summary>
    /// One row of a sets category template: the category's name and the filter that puts a
    /// sheet in it. Two rows are equal when name and filter are, which is how a template's
    /// categories are found modified.
    /// </summary>
    public class SetsCategoryModel : IEquatable<SetsCategoryModel>
    {
        public SetsCategoryModel(string pName, string pFilter)
        {
            Name = pName;
            Filter = pFilter;
        }

        public string Name { get; }

        public string Filter { get; }

        public bool Equals(SetsCategoryModel pOther)
        {
            return pOther != null && Name == pOther.Name && Filter == pOther.Filter;
        }

        public override bool Equals(object pObj)
        {
            return Equals(pObj as SetsCategoryModel);
        }

        public override int GetHashCode()
        {
            return ((Name?.GetHashCode() ?? 0) * 397) ^ (Filter?.GetHashCode() ?? 0);
        }
    }
}
