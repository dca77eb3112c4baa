namespace EllaTec.Codes.Model.Mod
{
}
