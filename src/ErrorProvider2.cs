/*
 * An ErrorProvider that also implements ISupportInitialize, with empty BeginInit and EndInit.
 */
namespace Moose
{
public class ErrorProvider2 : System.Windows.Forms.ErrorProvider, System.ComponentModel.ISupportInitialize
{
    public ErrorProvider2(System.ComponentModel.IContainer cont) : base(cont)
    {
    }

    public void BeginInit()
    {
    }

    public void EndInit()
    {
    }
}

}
