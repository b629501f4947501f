namespace Pr0fileEditor_Forms
{
}
