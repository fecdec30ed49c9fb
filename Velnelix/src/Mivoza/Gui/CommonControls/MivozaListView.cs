using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Velnelix.Mivoza.Gui.CommonControls
{
	#region MivozaListView
	/// <summary>
	/// Control MivozaListView.
	/// </summary>
	public class MivozaListView : System.Windows.Forms.ListView
	{
        private const int adjustValue = 4;

        private int lastColumnLeft;
        private int lastColumnWidth;

        /// <summary>
		/// Componentes del control.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Constructor del formulario.
		/// </summary>
		public MivozaListView()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

            initialize();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.SizeChanged += new System.EventHandler(this.MivozaListView_SizeChanged);
        }
        #endregion

        #region Public methods and properties

        public void AddColumnsRange(ColumnHeader[] columns)
        {
            if (columns == null)
            {
                return;
            }

            Columns.AddRange(columns);

            lastColumnLeft = 0;
            lastColumnWidth = 0;

            // Every column is re-measured, including columns added earlier, with header text in
            // NormalFont. lastColumnLeft sums all but the last width; lastColumnWidth is the last.
            // Widths 60, 80 and 50 give 140 and 50.
            for (int index = 0; index < Columns.Count; index++)
            {
                ColumnHeader column = (ColumnHeader)Columns[index];

                column.Width = Gui.Util.ResourcesManager.GetLineSize(column.Text,
                    Gui.Util.ResourcesManager.NormalFont).Width;

                if (index < Columns.Count - 1)
                {
                    lastColumnLeft += column.Width;
                }
                else
                {
                    lastColumnWidth = column.Width;
                }
            }
        }

        /// <summary>
        /// Add a new item at the end of the list.
        /// </summary>
        /// <param name="item">Item to add.</param>
        public void AddItem(ListViewItem item)
        {            
            Items.Add(item);

            // Columns are refitted after every add or remove. Items added straight through Items
            // do not get this.
            AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
        }

        /// <summary>
        /// Remove an item from the list.
        /// </summary>
        /// <param name="item">Item to remove.</param>
        public void RemoveItem(ListViewItem item)
        {
            Items.Remove(item);

            AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
        }

        /// <summary>
        /// Update item's label size.
        /// </summary>
        /// <param name="item">Item to update.</param>
        public void UpdateItem(ListViewItem item)
        {
            AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
        }

        public void AdjustColumns()
        {
            AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
        }


        /// <summary>
        /// Siempre el modo de vista es detalles.
        /// </summary>
        public new View View
        {
            get
            {
                return base.View;
            }

            // Assignments are discarded, so the list always stays in the Details mode set by
            // initialize.
            set
            {
                // No se hace nada. La propiedad es de sólo lectura.
            }
        }
        #endregion


        #region Technical methods
        /// <summary>
        /// Inicializa el listview estableciendo que solamente se vea en forma detallada.
        /// </summary>
        private void initialize()
        {
            // Must go through base, because this class's View setter ignores the value.
            base.View = View.Details;
            FullRowSelect = true;
            // Matches the font used to measure header widths, so the measured widths fit the text
            // as drawn.
            this.Font = Gui.Util.ResourcesManager.NormalFont;
        }

        private void adjustLastColumnWidth()
        {
             
        }

        private void updateColumnsWidth()
        {
            // Si la lista no tiene items recalcular los ancho de las columnas
            if (Items.Count == 0)
            {
                for (int i = 0; i < Columns.Count; i++)
                {
                    ColumnHeader columnHeader = (ColumnHeader)Columns[i];
                    columnHeader.Width = Gui.Util.ResourcesManager.GetLineSize(columnHeader.Text,
                        Gui.Util.ResourcesManager.NormalFont).Width;
                }

                return;
            }

            // Se recalcula el ancho de las columnas
            int[] maxLengths = new int[Columns.Count];
            int x, y;

            for (x = 0; x < Columns.Count; x++)
            {
                for (y = 0; y < Items.Count; y++)
                {
                    // Each item needs at least Columns.Count subitems, or this index is out of
                    // range.
                    ListViewItem.ListViewSubItem item = (ListViewItem.ListViewSubItem) Items[y].SubItems[x];

                    System.Drawing.Size size = Gui.Util.ResourcesManager.GetLineSize(item.Text, item.Font);
                    int itemLenght = size.Width;

                    if (maxLengths[x] < itemLenght)
                    {
                        maxLengths[x] = itemLenght;
                    }
                }

                // Para evitar que la columna quede con un ancho en 0
                // Y NO PUEDE inidicarse al usuario el meñu subitem inicial
                //  para relacionar columnas con subitems
                int initiallenght = Gui.Util.ResourcesManager.GetLineSize(Columns[x].Text, 
                    Gui.Util.ResourcesManager.NormalFont).Width;

                // The header width is a floor: a column whose texts are all empty still keeps its
                // header visible, never width 0.
                if (initiallenght > maxLengths[x])
                {
                    maxLengths[x] = initiallenght;
                }

                ((ColumnHeader)Columns[x]).Width = maxLengths[x];
            }
        }
 
        private void changeColumnsWidth(ListViewItem item)
        {
            lastColumnLeft = 0;

            // Si el item no tiene subitems se ajusta solo la primera columna
            if (item.SubItems.Count == 0)
            {
                System.Drawing.Size size = Gui.Util.ResourcesManager.GetLineSize(item.Text, item.Font);
                int itemLenght = size.Width;

                if (itemLenght > Columns[0].Width)
                {
                    Columns[0].Width = itemLenght;
                    lastColumnWidth = itemLenght;
                    return;
                }
            }
            else
            {
                int y;

                for (y = 0; y < Columns.Count; y++)
                {
                    ListViewItem.ListViewSubItem subitem = (ListViewItem.ListViewSubItem)item.SubItems[y];
 
                    int itemLenght = Gui.Util.ResourcesManager.GetLineSize(subitem.Text, subitem.Font).Width;
                    // Widths only grow here, never shrink; lastColumnLeft is rebuilt as the sum of
                    // all but the last column.
                    if (itemLenght > Columns[y].Width)
                    {
                        Columns[y].Width = itemLenght;
                    }

                    if (y < Columns.Count - 1)
                    {
                        lastColumnLeft += Columns[y].Width;
                    }
                    else
                    {
                        lastColumnWidth = itemLenght;
                    }
                }
            }
        }
        #endregion

        private void MivozaListView_SizeChanged(object sender, System.EventArgs e)
        {
        }
    }

	#endregion
}
