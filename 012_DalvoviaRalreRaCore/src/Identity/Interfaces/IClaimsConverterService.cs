using System.Security.Claims;

namespace Dalvovia.RalreRa.Core.Identity.Interfaces
{
    ///<context>
    /// IdentityService             IClaimsConverterService         IRepository
    ///        |                              |                          |
    ///        |<-IdentityRetrievalService.GetIdentity(usr,pwd,mod)->    |
    ///        |------------new Claims()----->|                          |
    ///        |                              |-new IdentityRepository()>|
    ///        |                              |------FillIdentity()----->|
    ///        |                              |<-------Identity----------|
    ///        |                              |----new ConvertedIdentity>|
    ///        |                              |-------ToIdentity()-------|
    ///        |                              |<---<predones>Identity>---|
    ///        |                              |<---<postimpersonation>---|
    ///        |<----<predones>ClaimsIdentity>|                          |
    ///        |<---<postimpersonation>-------|                          |
    /// 
    /// Because this is infrastructure code there is realistically only one IdentityService
    /// as such, not expected to become generics for the time being.
    /// </context>
    public interface IClaimsConverterService
    {
        /// <remarks>Only validates the scopes, not the content of the principal to retrieval token</remarks>
        /// <returns>Return a touched clone of the ClaimsIdentity, not touching the incoming parameter</returns>
        ClaimsPrincipal ConvertFromClaims(ClaimsPrincipal principal);

        /// <remarks>Only validates the scopes, not the content of the claimsIdentity to convert to Identity</remarks>
        /// <returns>Returns a touched copy of the claimsIdentity param.</returns>
        ClaimsIdentity ConvertFromClaims(ClaimsIdentity claimsIdentity);
        /// <summary>
        /// Checks a principal and returns true or false without converting it.
        /// </summary>
        bool ValidatePrincipal(ClaimsPrincipal principal);
    }
}
