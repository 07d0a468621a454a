namespace EvroTra.Manufacturing.Milling.Tools
{
}
