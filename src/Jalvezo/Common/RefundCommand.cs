namespace Jalvezo.Common
{
    /// <summary>
    /// The refund screen's command, over its view model (the stone details and the refund address
    /// the scene fills from the server).
    /// </summary>
    public class RefundCommand
    {
        private readonly RefundViewModel viewModel;

        public RefundCommand(RefundViewModel viewModel)
        {
            this.viewModel = viewModel;
        }
    }
}
