/// <summary>
/// Converts a claims principal into a NamedDescription.
/// </summary>
internal interface
    IClaimsMapper
{
    NamedDescription
        Transform(System.Security.Claims.ClaimsPrincipal principal);
}
