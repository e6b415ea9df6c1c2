/// <summary>
/// The gravity gun that HandController holds: the same power-up as GravityPaddlePU, which the
/// gravity gun tutorial gives to both paddles.
/// </summary>
public class GravityGun : GravityPaddlePU
{
}
