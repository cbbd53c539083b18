/*
 * Codes 1 and 2 tell blacklist entries from whitelist entries; the default value zero matches
 * neither member.
 */
namespace WebApi.AddMailBlackWhiteListEntry 
{
   public enum BlackWhiteListType 
   {
       BWLT_BlackList = 1,
       BWLT_WhiteList = 2,
   }
}
