namespace Devart.Common
{
}
