/*
 * Holds one ApplicationService: RegisterAppSvc stores it once and throws ApplicationException if
 * an instance is already set.
 */
namespace Zenvafen.App.PasswordManager.Components.Code
{
    public class ApplicationSingleton
    {
        public ApplicationService AppSvc { get; set; }

        public void RegisterAppSvc(ApplicationService appSvc)
        {
            if (AppSvc != null)
            {
                throw new ApplicationException($"AppSingleton already contains AppSvc instance! ");
            }
            AppSvc= appSvc;
        }

    }

}
