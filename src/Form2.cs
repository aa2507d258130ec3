/*
 * Shows a two-column list of services and their startup types, built either live from the local
 * machine through ServiceControllerEx or from a saved XML list read by ObjectXMLSerializer into
 * ServiceList. Each constructor runs the designer setup first, because the list-filling methods
 * write into listView1. Clicking a column header re-sorts the rows by that column's text with
 * ListViewItemComparer.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.ServiceProcess;
using System.Windows;
using System.Collections;



namespace ServiceTuner
{
	public class Form2 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.StatusBar statusBar1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Form2()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			CreateList();
		}


		public Form2(string xml_file)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			CreateList(xml_file);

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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Form2));
			this.listView1 = new System.Windows.Forms.ListView();
			this.statusBar1 = new System.Windows.Forms.StatusBar();
			this.SuspendLayout();
			// 
			// listView1
			// 
			this.listView1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.listView1.Location = new System.Drawing.Point(0, 0);
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(408, 416);
			this.listView1.TabIndex = 0;
			this.listView1.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listView1_ColumnClick);
			// 
			// statusBar1
			// 
			this.statusBar1.Location = new System.Drawing.Point(0, 414);
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.Size = new System.Drawing.Size(408, 16);
			this.statusBar1.TabIndex = 1;
			// 
			// Form2
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(408, 430);
			this.Controls.Add(this.statusBar1);
			this.Controls.Add(this.listView1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "Form2";
			this.Load += new System.EventHandler(this.Form2_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Lists each service returned by ServiceController.GetServices, reopening it by display
		/// name so its startup type can be read from the registry; a failed lookup shows up as
		/// exception text in the second column.
		/// </summary>
		private void CreateList()
		{
			this.Text="Current startup state of services";
			this.listView1.View=View.Details;
			this.listView1.FullRowSelect=true;
			this.listView1.GridLines=true;
			this.listView1.Sorting=SortOrder.Ascending;
			this.listView1.Columns.Add("Service Name",-2,HorizontalAlignment.Left);
			this.listView1.Columns.Add("Startup Type",-2,HorizontalAlignment.Left);
			ServiceController[] Services = ServiceController.GetServices();
			foreach (ServiceController Controller in Services)
			{
					ServiceControllerEx ControllerEx=new ServiceControllerEx(Controller.DisplayName);
					ListViewItem Item=new ListViewItem(ControllerEx.DisplayName);		
					Item.SubItems.Add(ControllerEx.StartupType);
					this.listView1.Items.Add(Item);
			}
		}

		/// <summary>
		/// Fills the same columns from a saved file and leaves the window title unchanged. A
		/// missing file gets an information box and a file that loads as null gets an error box,
		/// and in both cases the list stays empty. Parse errors are not caught here and leave the
		/// constructor as an exception.
		/// </summary>
		private void CreateList(string xmlfile)
		{
			this.listView1.View=View.Details;
			this.listView1.FullRowSelect=true;
			this.listView1.GridLines=true;
			this.listView1.Sorting=SortOrder.Ascending;
			this.listView1.Columns.Add("Service Name",-2,HorizontalAlignment.Left);
			this.listView1.Columns.Add("Startup Type",-2,HorizontalAlignment.Left);

			if(File.Exists(xmlfile))
			{
				ObjectXMLSerializer serializer=new ObjectXMLSerializer();
				ServiceList services_list=new ServiceList();
				services_list=(ServiceList)serializer.Load(services_list,xmlfile);
				if(services_list==null)
				{
					MessageBox.Show("Unable to load file '"+xmlfile+"'!",Application.ProductName,MessageBoxButtons.OK,MessageBoxIcon.Error);  
					return;
				}
				foreach(Service service in services_list.Services)
				{
					// Rows are labelled by display name when the file has one, else by the service
					// name attribute.
					String service_name="";
					if(service.DisplayName!=null)
					{
						service_name=service.DisplayName;
					}
					else
					{
						service_name=service.ServiceName;
					}
					ListViewItem item=new ListViewItem(service_name);		
					item.SubItems.Add(service.StartupType);
					this.listView1.Items.Add(item);
				}
			}
			else
			{
				MessageBox.Show("Unable to load file '"+xmlfile+"'!",Application.ProductName,MessageBoxButtons.OK,MessageBoxIcon.Information);
			}
		}

		private void listView1_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			// Set the ListViewItemSorter property to a new ListViewItemComparer object.
			listView1.ListViewItemSorter = new ListViewItemComparer(e.Column);
			// Call the sort method to manually sort.
			listView1.Sort();
		}

		private void Form2_Load(object sender, System.EventArgs e)
		{
			// We make the form a little bit transparent
			this.Opacity = 0.93;

		}
	}

	/// <summary>
	/// Orders rows by a plain string comparison of one column's text, the first column by default.
	/// Each header click builds a new comparer, so clicking the same header again sorts ascending
	/// again rather than reversing.
	/// </summary>
	class ListViewItemComparer : System.Collections.IComparer
	{
		private int col;
		public ListViewItemComparer()
		{
			col = 0;
		}
		public ListViewItemComparer(int column)
		{
			col = column;
		}
		public int Compare(object x, object y)
		{
			return String.Compare(((ListViewItem)x).SubItems[col].Text, 
				((ListViewItem)y).SubItems[col].Text);
		}
	}
}
