namespace Mirilix.IFC.Data
{
    using Mirilix.IFC.Base;
    using System.Collections.Generic;

    /// <summary>
    /// IfcProject
    /// 
    /// ## Definition from IAI
    /// 
    /// IfcProject defines the project context. All element occurrences, type definitions as well as project controls are defined within the context of a project.
    /// 
    /// Only one IfcProject can be identified for one distinct data file.In addition, information logistics could also be driven across several data files.
    /// </summary>
    public class IFCProject : IFCContext
    {
        #region Constructors

        /// <summary>
        /// Use this constructor to create empty object.
        /// </summary>
        public IFCProject(int index = -1)
            : base(index)
        { return; }

        /// <summary>
        /// Use this constructor to create reference to unknown type object.
        /// </summary>
        public IFCProject(IFCObjectReference objectReference)
            :
            base(objectReference)
        { return; }
        #endregion

        #region Public Methods
        /// <summary>
        /// A project adds no references of its own, so only the context base class resolves
        /// anything.
        /// </summary>
        public override void ResolveReferences(System.Collections.Generic.Dictionary<int, Base.IFCBasicObject> objectDictionary)
        {
            // This call must stay so that any references the context holds are still resolved for
            // projects.
            base.ResolveReferences(objectDictionary);
            return;
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// If the object has the formal entity parameters, this method can be used to populate the object with those parameters.
        /// </summary>
        /// <param name="entityTokens">Entity parameter tokens.</param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens)
        {
            // All project parameters are read by the context base class, in the same order and
            // with the same meaning.
            base.GenerateMembersFromEntityTokens(entityTokens);
            return;
        }
        #endregion

        #region Generator Methods
        /// <summary>
        /// This will return newly created IFCProject from the entity tokens.
        /// </summary>
        /// <param name="ifcEntity">The ifc entity.</param>
        /// <param name="objectDictionary">The current dictionary containing all the IFC objects from the IFC Model.</param>
        /// <param name="index">Unqiue index for a IFC object.</param>
        /// <returns>Project</returns>
        public static IFCBasicObject GenerateProjectFromEntity(IFCEntity ifcEntity, Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            //If the entity is proper, EntityTokens will have 2 EntityTokens - first being token with Line/Entity number and second being list of all
            //parameters
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2) { return null; }

            IFCEntityTokenList paramTokenList = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            if (paramTokenList == null || paramTokenList.Children == null) { return null; }

            // The index given to the generator becomes the object's key, so the same number must
            // be used when the object is stored in the dictionary.
            IFCProject newProject = new IFCProject(index);
            // Parameter parsing runs only after the record shape has been checked, so the children
            // list passed in is never null.
            newProject.GenerateMembersFromEntityTokens(paramTokenList.Children);

            return newProject;
        }
        #endregion
    }
}
