namespace SOLNERIO.CustomControls
{
    // An Entry that tells when backspace is pressed while it is already empty (the code boxes step back on it).
    public class StandardEntry : Entry
    {
        public event EventHandler OnBackspace;

        public void SendBackspace()
        {
            if (string.IsNullOrEmpty(Text)) OnBackspace?.Invoke(this, EventArgs.Empty);
            else Text = Text[..^1];
        }
    }
}
