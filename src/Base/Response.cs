namespace WebApi.Base 
{
}
