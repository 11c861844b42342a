/*
 * Plain data holder for a role, pairing a numeric role ID with its name through get/set properties
 * over protected fields.
 */
namespace Mirilix.Studio.Data {
public class RoleData {


   // Member variables.
   protected int roleID;
   protected string roleName;



   // Initialization.
   public RoleData() {
        }



   // Instance properties.
   public int RoleID {
      get {
         return roleID;
      }
      set {
         roleID = value;
      }
   }

   public string RoleName {
      get {
         return roleName;
      }
      set {
         roleName = value;
      }
   }
    
   }



}
