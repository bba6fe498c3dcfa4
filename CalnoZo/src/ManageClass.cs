namespace CalnoZo
{
}
