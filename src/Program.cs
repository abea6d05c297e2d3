/*
 * Reads the command line into startup settings on the main form, then hands that form to
 * Application.Run as the application's main window. Each recognised switch sets one property of
 * the form before it is shown.
 */
using System;
using System.Windows.Forms;

namespace Moose
{
    static class Program
    {
        /// <summary>
        /// Moose [-server ip] [-player mac] [-moo file.moo] [-ccrate n] [-touch] [-party] [-fullscreen]
        ///       [-justscan] [-quit] [-library] [-softsqueeze] [-squeezeslave] [-squeezeplay]
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            MooseForm form = new MooseForm();

            // An argument that matches no switch but ends in .moo is taken as the moo file, so a
            // bare path works without -moo. A later moo argument overrides an earlier one.
            for (int i = 0; i < args.Length; i++)
            {
                // Only the switch name is lower-cased, so -Server and -SERVER both match. Values
                // are read from args, so they keep their case.
                string sArg = args[i].ToLower();
                // A value-taking switch given as the last argument matches no branch here (it does
                // not end in .moo either), so it is ignored.
                bool bHasValue = (i + 1 < args.Length);

                // ++i consumes the value, so the value is not tested as a switch on the next pass.
                // For example, "-player x.moo" sets the player to x.moo and not the moo file.
                if (sArg == "-server" && bHasValue)
                    form.UseThisServerAtStartup = args[++i];
                else if (sArg == "-player" && bHasValue)
                    form.UseThisPlayerAtStartup = args[++i];
                else if (sArg == "-moo" && bHasValue)
                    form.UseThisMooAtStartup = args[++i];
                else if (sArg == "-ccrate" && bHasValue)
                    form.CCRate = args[++i];
                else if (sArg == "-touch")
                    form.StartInTouchScreenMode = true;
                else if (sArg == "-party")
                    form.StartInPartyMode = true;
                else if (sArg == "-fullscreen")
                    form.StartInFullScreenMode = true;
                else if (sArg == "-justscan")
                    form.StartAndScan = true;
                else if (sArg == "-quit")
                    form.QuitAfterScanning = true;
                else if (sArg == "-library")
                    form.OpenLibraryAtStartup = true;
                else if (sArg == "-softsqueeze")
                    form.StartSoftsqueeze = true;
                else if (sArg == "-squeezeslave")
                    form.StartSqueezeSlave = true;
                else if (sArg == "-squeezeplay")
                    form.StartSqueezePlay = true;
                else if (sArg.EndsWith(".moo"))
                    form.UseThisMooAtStartup = args[i];
            }

            // Blocks until the form closes.
            Application.Run(form);
        }
    }
}
