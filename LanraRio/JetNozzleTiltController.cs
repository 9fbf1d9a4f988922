/*
 * Connects the jet nozzle tilt view to the board: on Created it applies the configured decimal
 * separator and shows the board's current tilt, and on Set it closes the view and sends the new
 * tilt to the board.
 */
using CyraNor;

namespace LanraRio
{
    public class JetNozzleTiltController
    {
        private IJetNozzleTiltView view;
        private Configuration configuration;
        private Board board;

        public JetNozzleTiltController(JetNozzleTiltActivity jetNozzleTiltActivity, Configuration configuration, Board board)
        {
            view = jetNozzleTiltActivity;
            view.Created += HandleViewCreated;
            view.Set += HandleViewSet;
            this.configuration = configuration;
            this.board = board;
        }

        private void HandleViewSet(JetNozzleTilt jetNozzleTilt)
        {
            // The view is closed first, so a failing board call does not keep the dialog open.
            view.Close();
            board.ChangeJetNozzleTilt(jetNozzleTilt);
        }

        private void HandleViewCreated()
        {
            view.NumberFormat.NumberDecimalSeparator = configuration.DecimalSeparator.Value;
            view.SetControlsValues(board.JetNozzleTilt);
        }
    }
}
