using System.Windows.Forms;

namespace QUATEVIA.API.PP.UTILS.DESIGN
{
	/// <summary>
	/// Liste déroulante de la charte QUATEVIA.
	/// </summary>
	public class QUATEVIAComboBox : ComboBox
	{
	}

	/// <summary>
	/// Zone de texte de la charte QUATEVIA.
	/// </summary>
	public class QUATEVIATextbox : TextBox
	{
	}

	/// <summary>
	/// Grille de la charte QUATEVIA.
	/// </summary>
	public class QUATEVIADataGrid : DataGrid
	{
	}
}
