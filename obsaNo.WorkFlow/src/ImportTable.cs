/*
 * Imports rows from an external data file into one of several database tables. Each mapped source
 * column is written to its destination column, and names of customers, users, roles, areas and
 * dictionary entries are turned into their ids on the way. StartImport reads the source rows and
 * walks them until done or until Stopped is set. It hands each row to ImportRow as a map from
 * column to trimmed text, copies rejected rows into failedTable and raises ImportRowEvent after
 * each row. ImportRow builds one SqlRecord, converts the fields, then applies table-specific
 * defaults, duplicate checks and replace-by-key matching before saving. Only Customer_List,
 * Customer_Contact, Customer_Action and Sales_Product_List rows are saved; rows for any other
 * table fail.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Collections;
using Microsoft.Practices.EnterpriseLibrary.Data.Sql;
using Aspose.Cells;
using BraraTia.Utils;

namespace obsaNo.WorkFlow
{
	/// <summary>
	/// 导入 Excel 数据的类
	/// </summary>
	public class ImportTable
	{
		/// <summary>
		/// Carries a status message; Start raises it with "OK" after StartImport returns.
		/// </summary>
		public delegate void ImportEventHandler(string Message);
		/// <summary>
		/// Progress callback raised once per source row with the row count, the CurrentRow counter
		/// and whether that row was saved.
		/// </summary>
		public delegate void ImportRowEventHandler(int TotalRow,int CurrentRow,bool Succeed);
		/// <summary>
		/// DataFile, SourceTable and Filter are passed unchanged to Tools.GetExternalDataTable to
		/// read the source rows.
		/// </summary>
		private string DataFile;
		private string SourceTable;
		private string DestTable;
		private string Filter;
		/// <summary>
		/// Maps each source column name to a destination column name; the destination names drive
		/// every lookup and special case in ImportRow.
		/// </summary>
		private Hashtable MapFields;
		/// <summary>
		/// Snapshot of the MapFields keys taken once in the constructor, in the Hashtable's
		/// enumeration order; ImportRow converts columns in this order and writes results back into
		/// valueMap as it goes.
		/// </summary>
		private string[] SourceColumns;
		/// <summary>
		/// Set to the source row count at the start of each StartImport and passed with every
		/// ImportRowEvent.
		/// </summary>
		public int TotalRow=0;
		/// <summary>
		/// Advanced in ImportRow only after all of a row's fields were mapped without an exception,
		/// so it can trail the loop index when mapping throws.
		/// </summary>
		private int CurrentRow=0;
		public string hireCustomerId="0";
		/// <summary>
		/// Source rows, loaded by the first StartImport and reused by any later call.
		/// </summary>
		private DataTable table;
		private SqlDatabase db;
		/// <summary>
		/// When true, customers whose Owner column is not mapped are saved with Owner 0 instead of
		/// the importing user.
		/// </summary>
		private bool CustomerAsPublic;
		private int OwnerCustomerCount;
		/// <summary>
		/// Created only for Customer_List imports; it produces the ShortName that the customer name
		/// duplicate check compares.
		/// </summary>
		private ShortNameClass snc;
		/// <summary>
		/// Open only while StartImport runs; ImportRow appends rejection reasons and exception
		/// messages to it.
		/// </summary>
		private StreamWriter log;
		/// <summary>
		/// Id and Name of the app's product types, loaded only when the destination is
		/// Sales_Product_List; the ProductType and product Type conversions select from it.
		/// </summary>
		private DataTable dtProductType;
		/// <summary>
		/// Same columns as the source table, filled with a copy of each rejected row and named with
		/// a timestamp so callers can show or export it.
		/// </summary>
		public DataTable failedTable;
		/// <summary>
		/// When true, customers and products that match an existing row (by Number or Code, then by
		/// Name) are saved onto that row's Id instead of going through the duplicate rejection.
		/// </summary>
		private bool ReplaceImport=false;

		/// <summary>
		/// Stores every argument for later use; mapFields must not be null because its keys are
		/// copied here. Only the Customer_List and Sales_Product_List destinations cause extra
		/// reads at construction.
		/// </summary>
		public ImportTable(SqlDatabase db,string dataFile,string sourceTable,string filter,Hashtable mapFields,string destTable,bool customerAsPublic,bool replaceImport)
		{
			DataFile = dataFile;
			SourceTable =sourceTable;
			Filter = filter;
			MapFields = mapFields;
			DestTable = destTable;
			this.db = db;
			CustomerAsPublic = customerAsPublic;
			ReplaceImport=replaceImport;
			SourceColumns = new string[mapFields.Keys.Count];
			mapFields.Keys.CopyTo(SourceColumns,0);
			if(DestTable=="Customer_List")
			{
				OwnerCustomerCount=SqlEntry.Count(db,"Customer_List","Owner="+Tools.UserId.ToString());
				snc=new ShortNameClass();
			}
			if(destTable=="Sales_Product_List")
			{
				dtProductType=SqlEntry.GetDataTable(db,"Select Id, Name From Sales_Product_Type Where AppId="+Tools.AppId);
			}
		}

		/// <summary>
		/// Runs the whole import on the calling thread, then reports "OK" whether the run finished,
		/// was stopped or had failed rows.
		/// </summary>
		public void Start()
		{
			StartImport();
			ImportEvent("OK");
		}

		/// <summary>
		/// Returns how many rows ImportRow saved. The loop checks Stopped before each row, so after
		/// Stop the remaining rows are neither saved nor listed in failedTable.
		/// </summary>
		public int StartImport()
		{
			if(table==null)
			{
				table=Tools.GetExternalDataTable(DataFile,SourceTable,Filter,0);
			}
			TotalRow=table.Rows.Count;
			Hashtable ht=new Hashtable();
			int SucceedRows=0;
			string logFile=FileHelper.CurrentProcessDirectory+"ImportLog.txt";
			// Opened in append mode with the system default encoding, so successive runs
			// accumulate in one ImportLog.txt in the process directory.
			log=new StreamWriter(logFile,true,System.Text.Encoding.Default);
			log.Write(string.Format("------开始导入{0}------\r\n",DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
			// DataTable.Clone copies columns only, so failedTable starts empty with the source
			// schema and accepts ItemArray copies of source rows.
			failedTable=table.Clone();
			failedTable.TableName="导入失败"+DateTime.Now.ToString("yyMMddHHmmss");

			for(int i=0;i<table.Rows.Count && !Stopped;i++)
			{
				// Only mapped columns are read, so extra columns in the file are ignored.
				for(int j=0;j<SourceColumns.Length;j++)
				{
					string col=SourceColumns[j];
					string val=table.Rows[i][col].ToString().Trim();
					// ht is reused for every row; without the Clear at the end of the iteration,
					// Hashtable.Add would throw on the second row because the keys already exist.
					ht.Add(col,val);
				}
				// ImportRow may replace entries of ht with resolved ids; that affects only this
				// row since ht is cleared afterwards.
				bool succeed=ImportRow(ht);
				if(succeed)
				{
					SucceedRows++;
				}
				else
				{
					// The original source values are copied, not the converted ones.
					failedTable.Rows.Add(table.Rows[i].ItemArray);
				}
				OnImportRow(succeed);
				ht.Clear();
			}
			// The closing line tells a stopped run from a finished one; the log is closed here, so
			// ImportRow can only write while StartImport is running.
			log.Write(string.Format(Stopped?"------取消导入{0}------\r\n":"------结束导入{0}------\r\n",DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
			log.Close();
			return SucceedRows;
		}

		/// <summary>
		/// Maps one row and saves it to DestTable, returning true only when a record was saved. Any
		/// exception, such as a failing int.Parse of the app id or of a looked-up Id, is logged and
		/// turns into false.
		/// </summary>
		private bool ImportRow(Hashtable valueMap)
		{
			try
			{
				// Starts as a record with Id 0; the replace-import paths call ChangeId to point it
				// at an existing row before Save.
				SqlRecord rc=new SqlRecord(db,DestTable,0);
				for(int i=0;i<SourceColumns.Length;i++)
				{
					string destCol=MapFields[SourceColumns[i]].ToString();
					// An empty destination name skips the conversion block.
					if(destCol!="")
					{
						// Columns in this list hold ids or numbers, so their text is converted and
						// a blank value becomes "0". Every column ending in Type enters, and one
						// that matches no branch below, such as Type on a table none of the
						// branches name, keeps the initial 0.
						if(destCol.EndsWith("Type") || destCol=="ProductType" || destCol=="CustomerId" || destCol.StartsWith("Area") || destCol=="Sex"
							|| destCol=="GroupId" || destCol=="TitleId"  || destCol=="RoleId" || destCol=="UserId" || destCol=="Owner"
							|| destCol=="ServiceUser" || destCol=="Price" || destCol=="Cost" || destCol=="BranchCorp" || destCol=="OrderId"
							|| destCol=="ProjectId" || destCol=="MarketId" || destCol=="ContactId")
						{
							object value=0;
							if(valueMap[SourceColumns[i]].ToString()=="")
							{
								valueMap[SourceColumns[i]]="0";
							}
							else
							{
								// Customer types, contact types, action types, titles and origins
								// are dictionary items found by their display text, giving "0"
								// when the text is not in the dictionary.
								if(destCol=="Type" && (DestTable=="Customer_List" || DestTable=="Personal_Customer_List"))
								{
									Dict iType=AppObjects.FindDictItem(int.Parse(Tools.AppId),"CustomerType",0,valueMap[SourceColumns[i]].ToString());
									if(iType!=null)
									{
										value=iType.Id;
									}
									else
									{
										value="0";
									}
								}
								else if(destCol=="Type" && DestTable=="Customer_Contact")
								{
									Dict iType=AppObjects.FindDictItem(int.Parse(Tools.AppId),"ContactType",0,valueMap[SourceColumns[i]].ToString());
									if(iType!=null)
									{
										value=iType.Id;
									}
									else
									{
										value="0";
									}
								}
								else if(destCol=="Type" && DestTable=="Customer_Action")
								{
									Dict iType=AppObjects.FindDictItem(int.Parse(Tools.AppId),"ActionType",0,valueMap[SourceColumns[i]].ToString());
									if(iType!=null)
									{
										value=iType.Id;
									}
									else
									{
										value="0";
									}
								}
								else if(destCol=="ProductType")
								{
									// Exact Name match inside dtProductType using a
									// DataTable.Select expression; the first match's Id is used,
									// "0" when none.
									DataRow[] dr=dtProductType.Select("Name="+SqlHelper.SqlStr(valueMap[SourceColumns[i]].ToString()));
									if(dr.Length==0)
									{
										value="0";
									}
									else
									{
										value=dr[0]["Id"].ToString();
									}
								}
								else if(destCol=="Type" && DestTable=="Sales_Product_List")
								{
									DataRow[] dr=dtProductType.Select("Name="+SqlHelper.SqlStr(valueMap[SourceColumns[i]].ToString()));
									if(dr.Length==0)
									{
										value="0";
									}
									else
									{
										value=dr[0]["Id"].ToString();
									}
								}
								else if(destCol=="GroupId")
								{
									// Top 1 picks a single group when several share the name; no
									// match gives the "0" default.
									string cmdText="Select Top 1 Id From Team_UserGroups Where AppId="+Tools.AppId+" And Name="+SqlHelper.SqlStr(valueMap[SourceColumns[i]].ToString());
									value=SqlEntry.GetValue(db,cmdText,"0");
								}
								else if(destCol=="TitleId")
								{
									Dict iType=AppObjects.FindDictItem(int.Parse(Tools.AppId),"TitleType",0,valueMap[SourceColumns[i]].ToString());
									if(iType!=null)
									{
										value=iType.Id;
									}
									else
									{
										value="0";
									}
								}
								else if(destCol=="RoleId")
								{
									// Role names may be separated by commas or vertical bars; each
									// is looked up alone and only roles that exist are kept. For
									// example "A,B|C" where only A and C exist with Ids 4 and 9
									// gives "4,9"; none found gives "0".
									string RoleIdx=valueMap[SourceColumns[i]].ToString().Replace(",","|");
									string[] RoleId=RoleIdx.Split(new char[]{'|'});
									string idt="";
									string ids="";
									for(int l=0;l<RoleId.Length;l++)
									{
										string cmdText="Select Id From Team_Roles Where AppId="+Tools.AppId+" And Name="+SqlHelper.SqlStr(RoleId[l]);
										idt=SqlEntry.GetValue(db,cmdText,"0").ToString();
										if(idt!="0")
										{
											if(ids!="")
											{
												ids+=",";
											}
											ids+=idt;
										}
									}
									if(ids=="")
									{
										ids="0";
									}
									value=ids;
								}
								else if(destCol=="OrderId")
								{
									// Orders and projects are resolved by exact name within the
									// app, "0" when absent.
									string cmdText="Select Top 1 Id From Sales_Order_List Where AppId="+Tools.AppId+" And Name="+SqlHelper.SqlStr(valueMap[SourceColumns[i]].ToString());
									value=SqlEntry.GetValue(db,cmdText,"0");
								}
								else if(destCol=="ProjectId")
								{
									string cmdText="Select Top 1 Id From Project_List Where AppId="+Tools.AppId+" And Name="+SqlHelper.SqlStr(valueMap[SourceColumns[i]].ToString());
									value=SqlEntry.GetValue(db,cmdText,"0");
								}
								else if(destCol=="SeaType")
								{
									// Sea types and markets are likewise resolved by exact name
									// within the app, defaulting to "0".
									string cmdText="Select Id From Customer_SeaType Where AppId="+Tools.AppId+" And Name="+SqlHelper.SqlStr(valueMap[SourceColumns[i]].ToString());
									value=SqlEntry.GetValue(db,cmdText,"0");
								}
								else if(destCol=="MarketId")
								{
									string cmdText="Select Id From Market_List Where AppId="+Tools.AppId+" And Name="+SqlHelper.SqlStr(valueMap[SourceColumns[i]].ToString());
									value=SqlEntry.GetValue(db,cmdText,"0");
								}
								else if(destCol=="OriginType")
								{
									Dict iType=AppObjects.FindDictItem(int.Parse(Tools.AppId),"CustomerOrigin",0,valueMap[SourceColumns[i]].ToString());
									if(iType!=null)
									{
										value=iType.Id;
									}
									else
									{
										value="0";
									}
								}
								else if(destCol=="BranchCorp")
								{
									// Full-width commas become ASCII commas, only parts that parse
									// as integers are looked up in the BranchCorp dictionary by
									// that number, and the found items' Ids are joined with
									// commas. For "3，x,5" the parts are "3", "x" and "5"; "x" is
									// skipped. No match leaves "", which the check after the
									// branches turns into 0.
									string BranchIdx=valueMap[SourceColumns[i]].ToString().Replace("，",",");
									string[] BranchId;
									string idt="";
									if(BranchIdx !="")
									 {
									   BranchId=BranchIdx.Split(new char[]{','});
									
										for(int l=0;l<BranchId.Length;l++)
										{
											if(TypeHelper.IsInteger(BranchId[l]))
											{
												Dict iType=AppObjects.FindDictItem(int.Parse(Tools.AppId),"BranchCorp",int.Parse(BranchId[l]),BranchId[l]);
												if(iType!=null)
												{
													if(idt!="")
													{
														idt+=",";
													}
													idt+=iType.Id;
												}
											}
										}
									 }
									value=idt;
								}
								else if(destCol=="CustomerId")
								{
									// Matches the customer name either as given or with its commas
									// removed.
									string cmdText=string.Format("Select Top 1 Id From Customer_List_View Where AppId="+Tools.AppId+" And (Name={0} Or Name={1})",SqlHelper.SqlStr(valueMap[SourceColumns[i]].ToString()),SqlHelper.SqlStr(valueMap[SourceColumns[i]].ToString().Replace(",","")));
									// If a SeaTypeName column is mapped and non-empty for this
									// row, the search is narrowed to that sea type, with the
									// literal 默认公海 matched as SeaType=0 instead of by name.
									// SeaTypeName is not in the conversion list, so valueMap still
									// holds its original text.
									if(MapFields.ContainsValue("SeaTypeName"))
									{
										string CustomerSeaTypeSourceCol="";
										for(int n=0;n<SourceColumns.Length;n++)
										{
											if(MapFields[SourceColumns[n]].ToString()=="SeaTypeName")
											{
												CustomerSeaTypeSourceCol=SourceColumns[n];
												break;
											}
										}
										if(CustomerSeaTypeSourceCol!="" && valueMap.Contains(CustomerSeaTypeSourceCol) && valueMap[CustomerSeaTypeSourceCol].ToString()!="")
										{
											if(valueMap[CustomerSeaTypeSourceCol].ToString()=="默认公海")
											{
												cmdText+=" And SeaType=0";
											}
											else
											{
												cmdText+=" And SeaTypeName=" + SqlHelper.SqlStr(valueMap[CustomerSeaTypeSourceCol].ToString());
											}
										}
									}
									value=SqlEntry.GetValue(db,cmdText);
								}
								else if(destCol=="ContactId")
								{
									string cmdText=string.Format("Select Top 1 Id From Customer_Contact_View Where AppId="+Tools.AppId+" And Name={0}",SqlHelper.SqlStr(valueMap[SourceColumns[i]].ToString()));
									// The customer column may already hold a resolved id if it
									// came earlier in SourceColumns, or still a name if it comes
									// later; the IsInteger test filters by CustomerId in the first
									// case and by CustomerName in the second.
									if(MapFields.ContainsValue("CustomerId"))
									{
										string CustomerSourceCol="";
										for(int n=0;n<SourceColumns.Length;n++)
										{
											if(MapFields[SourceColumns[n]].ToString()=="CustomerId")
											{
												CustomerSourceCol=SourceColumns[n];
												break;
											}
										}
										if(CustomerSourceCol!="" && valueMap.Contains(CustomerSourceCol) && valueMap[CustomerSourceCol].ToString()!="")
										{
											if(TypeHelper.IsInteger(valueMap[CustomerSourceCol].ToString()))
											{
												cmdText+=" And CustomerId="+valueMap[CustomerSourceCol].ToString();
											}
											else
											{
												cmdText+=" And CustomerName=" + SqlHelper.SqlStr(valueMap[CustomerSourceCol].ToString());
											}
										}
									}
									value=SqlEntry.GetValue(db,cmdText);
								}
								else if(destCol=="Area1")
								{
									// Provinces are matched among top-level areas (ParentId=0)
									// after removing 省, 中国, spaces and hyphens; "中国 广东省" becomes
									// "广东" and is searched with Like '%广东%'.
									string areaNameStr=valueMap[SourceColumns[i]].ToString().Replace("省","").Replace("中国","").Replace(" ","").Replace("-","");
									value=Tools.GetTableRowProp(AppObjects.AreaTable,"Id","ParentId=0 And Text Like " + SqlHelper.SqlStr("%"+areaNameStr+"%"),0);
								}
								else if(destCol=="Area2")
								{
									// City and district lookups drop 市 or 区 and search every
									// non-top-level area, so they do not check that the area
									// belongs to the province matched by Area1.
									value=Tools.GetTableRowProp(AppObjects.AreaTable,"Id","ParentId>0 And Text Like " + SqlHelper.SqlStr("%"+valueMap[SourceColumns[i]].ToString().Replace("市","")+"%"),0);
								}
								else if(destCol=="Area3")
								{
									value=Tools.GetTableRowProp(AppObjects.AreaTable,"Id","ParentId>0 And Text Like " + SqlHelper.SqlStr("%"+valueMap[SourceColumns[i]].ToString().Replace("区","")+"%"),0);
								}
								else if(destCol=="Owner" || destCol=="ServiceUser" || destCol=="UserId")
								{
									// All three user columns turn a user name into that user's Id
									// through Tools.GetUserProp.
									value=Tools.GetUserProp("Id","Name=" + SqlHelper.SqlStr(valueMap[SourceColumns[i]].ToString()));
								}
								else if(destCol=="Price" || destCol=="Cost")
								{
									// Non-numeric prices and costs become "0" rather than failing
									// the row.
									if(!TypeHelper.IsDecimal(valueMap[SourceColumns[i]].ToString()))
									{
										value="0";
									}
									else
									{
										value=Convert.ToDecimal(valueMap[SourceColumns[i]].ToString());
									}
								}
								else if(destCol=="Sex")
								{
									// Only 女士 and 女 map to 0; any other non-empty text maps to 1.
									string SexValue=valueMap[SourceColumns[i]].ToString();
									if(SexValue=="女士" || SexValue=="女")
									{
										value=0;
									}
									else
									{
										value=1;
									}
								}
								// Turns lookups that produced an empty string, such as BranchCorp
								// with no matching part, into 0.
								if(value.ToString()=="")
								{
									value=0;
								}
								// Written back so columns converted later in this row, such as
								// ContactId reading the customer column, see the resolved id.
								valueMap[SourceColumns[i]]=value;
							}
						}
					}
					// Lookup columns are stored converted (a blank one as "0"); all other columns
					// as their trimmed source text.
					rc[destCol]=valueMap[SourceColumns[i]];
				}
				CurrentRow++;

				// Requires a non-empty Name, fills the spelling fields, Owner, ShortName and audit
				// fields, then either rejects duplicates or, with ReplaceImport, targets the
				// matching existing row.
				if(DestTable=="Customer_List")
				{
					string customerName="";
					if(rc.Fields.Contains("Name"))
					{
						customerName=rc["Name"].ToString().Trim();
					}
					if(customerName!="")
					{
						string alpha="";

						// Spell holds the first letters of the whole name; Alpha holds the
						// upper-cased first letter of its first character, except that names
						// starting with 重庆 get C and names starting with 卾 get E.
						string spell=SpellHelper.GetFirstLetters(customerName);
						rc["Spell"]=spell;

						if(customerName.StartsWith("重庆"))
						{
							alpha="C";
						}
						else if(customerName.StartsWith("卾"))
						{
							alpha="E";
						}
						else
						{
							alpha=SpellHelper.GetFirstLetters(customerName.Substring(0,1));
						}
						rc["Alpha"]=alpha.ToUpper();
						
						string fullSpell=SpellHelper.ToSpell(customerName);
						fullSpell=Tools.ProcessSpell(fullSpell);
						rc["FullSpell"]=fullSpell;
					}
					else
					{
						log.Write("客户名称为空\r\n");
						return false;
					}
					// Owner is defaulted only when the file did not map it; a mapped owner name
					// has already been resolved by GetUserProp above.
					if(!rc.Fields.Contains("Owner"))
					{
						if(CustomerAsPublic)
						{
							rc["Owner"]=0;
						}
						else
						{
							rc["Owner"]=Tools.UserId;
						}
					}

					// Computed in both import modes; it is the value the name duplicate check
					// compares.
					string shortName=snc.GetShortName(rc["Name"].ToString(),true);
					rc["ShortName"]=shortName;
					rc["CreateUser"]=Tools.UserId;
					rc["Name"]=customerName;
					rc["LastActionDate"]=DateTime.Now;
                    if (DestTable == "Customer_List")
                    {
                        rc["PersonalCustomer"] = 0;
                    }
                    else
                    {
                        rc["PersonalCustomer"] = 1;
                    }
                    // This local Filter hides the field of the same name; it scopes duplicate
                    // checks to the app and, when CustomerSameCheckRule is "1" and a SeaType was
                    // mapped, to that sea type.
                    string Filter = "AppId=" + Tools.AppId;
                    if (Tools.GetAppValue("CustomerSameCheckRule") == "1" && rc.Fields.Contains("SeaType") && rc["SeaType"].ToString() != "")
                    {
                        Filter += " And SeaType=" + rc["SeaType"].ToString();
                    }
                    bool hasSame = false;
                    // 检测重复客户
                    if (!ReplaceImport)
                    {
                        // The enabled checks are joined with Or, so one matching field is enough
                        // to reject the customer. Name, mobile, phone, email and address each
                        // depend on an app setting; CreditCode and IdCard are checked whenever
                        // present. With name and mobile enabled the condition becomes AppId=<app>
                        // And (ShortName=<short> Or Mobile=<mobile>).
                        string sqlChecksame = "";
                        if (Tools.GetAppValue("CustomerCheckSame_Name") == "1")
                        {
                            sqlChecksame = string.Format("ShortName={0}", SqlHelper.SqlStr(shortName));
                        }
                        if (rc.Fields.Contains("Mobile") && Tools.GetAppValue("CustomerCheckSame_Mobile") == "1")
                        {
                            string mobile = rc["Mobile"].ToString().Trim();
                            if (mobile != "")
                            {
                                if (sqlChecksame != "")
                                {
                                    sqlChecksame += " Or ";
                                }
                                sqlChecksame += string.Format("Mobile={0}", SqlHelper.SqlStr(mobile));
                            }
                        }
                        if (Tools.GetAppValue("CustomerCheckSame_Tel") == "1" && rc.Fields.Contains("Tel"))
                        {
                            string tel = rc["Tel"].ToString().Trim();
                            if (tel != "")
                            {
                                if (sqlChecksame != "")
                                {
                                    sqlChecksame += " Or ";
                                }
                                sqlChecksame += string.Format("Tel={0}", SqlHelper.SqlStr(tel));
                            }
                        }
                        if (Tools.GetAppValue("CustomerCheckSame_Email") == "1" && rc.Fields.Contains("Email"))
                        {
                            string email = rc["Email"].ToString().Trim();
                            if (email != "")
                            {
                                if (sqlChecksame != "")
                                {
                                    sqlChecksame += " Or ";
                                }
                                sqlChecksame += string.Format("Email={0}", SqlHelper.SqlStr(email));
                            }
                        }
                        if (Tools.GetAppValue("CustomerCheckSame_Address") == "1" && rc.Fields.Contains("Address"))
                        {
                            string Address = rc["Address"].ToString().Trim();
                            if (Address != "")
                            {
                                if (sqlChecksame != "")
                                {
                                    sqlChecksame += " Or ";
                                }
                                sqlChecksame += string.Format("Address={0}", SqlHelper.SqlStr(Address));
                            }
                        }
                        if (rc.Fields.Contains("CreditCode") && rc["CreditCode"].ToString().Trim() != "")
                        {
                            if (sqlChecksame != "")
                            {
                                sqlChecksame += " Or ";
                            }
                            sqlChecksame += string.Format("CreditCode={0}", SqlHelper.SqlStr(rc["CreditCode"].ToString()));
                        }
                        if (rc.Fields.Contains("IdCard") && rc["IdCard"].ToString().Trim() != "")
                        {
                            if (sqlChecksame != "")
                            {
                                sqlChecksame += " Or ";
                            }
                            sqlChecksame += string.Format("IdCard={0}", SqlHelper.SqlStr(rc["IdCard"].ToString()));
                        }
                        // When no check applies, for example all settings off and no identifiers,
                        // the customer is saved without any duplicate test.
                        if (sqlChecksame != "")
                        {
                            sqlChecksame = string.Format("{0} And ({1})", Filter, sqlChecksame);
                            if (SqlEntry.Exist(db, DestTable, sqlChecksame))
                            {
                                hasSame = true;
                                log.Write(customerName + "无法导入，与系统现有客户重复。\r\n");
                            }
                        }
                    }
                    else
                    {
						// Looks for an existing customer by Number first and by exact Name only if
						// that finds nothing, within the app and the optional sea type; r stays
						// "0" when nothing matches, the same Id the record was created with.
						string sqlFilter = "";
						if (Tools.GetAppValue("CustomerSameCheckRule") == "1" && rc.Fields.Contains("SeaType") && rc["SeaType"].ToString() != "")
						{
							sqlFilter += " And SeaType=" + rc["SeaType"].ToString();
						}
                        string r="0";
                        if (rc.Fields.Contains("Number") && rc["Number"].ToString() != "")
                        {
                            r=SqlEntry.GetValue(db, string.Format("Select Id From Customer_List Where AppId={0} And Number={1}{2}",  Tools.AppId, SqlHelper.SqlStr(rc["Number"].ToString()), sqlFilter),"0").ToString();
                        }
                        if (r == "0")
                        {
                            r=SqlEntry.GetValue(db, string.Format("Select Id From Customer_List Where AppId={0} And Name={1}{2}",  Tools.AppId, SqlHelper.SqlStr(customerName), sqlFilter), "0").ToString();
                        } 
						rc.ChangeId(int.Parse(r));
						if(r != "0"){
							// For a matched customer Owner is removed from the fields, so neither
							// the mapped nor the default owner is written to it.
							rc.Fields.Remove("Owner");
						}
                    }
                    if (hasSame)
                    {
                        return false;
                    }
                    rc["AppId"]=Tools.AppId;
					// Save returns the customer's Id, which the serial Number below is built from
					// when the file supplied none.
					int CustomerId=rc.Save();
					if(!rc.Fields.Contains("Number") || rc["Number"].ToString().Trim()=="")
					{
						string Number=Tools.GetSerialNumber(db,"Customer",CustomerId,Tools.UserId.ToString(),CustomerId.ToString());
						// Written with a separate update because the serial depends on the Id
						// produced by the save.
						SqlEntry.Update(db,"Customer_List","Number",Number,"Id="+CustomerId.ToString());
					}
					return true;				
				}
				else if(DestTable=="Customer_Contact")
				{
					string contactName="";
					string alpha="";
                    if (rc.Fields.Contains("Name"))
                    {
                        contactName = rc["Name"].ToString().Trim();
                    }
					// SeaTypeName only narrowed the CustomerId lookup and is removed before
					// saving.
					if(rc.Fields.Contains("SeaTypeName"))
					{
						rc.Fields.Remove("SeaTypeName");
					}
					
					if(contactName!="")
					{
						// ShortName starts with the first letter before upper-casing and appends
						// the first letters of each remaining character, taken one at a time.
						alpha=SpellHelper.GetFirstLetters(contactName.Substring(0,1));
						rc["Alpha"]=alpha.ToUpper();
						string ShortName=alpha;
						for(int j=1;j<contactName.Length;j++)
						{
							ShortName+=SpellHelper.GetFirstLetters(contactName.Substring(j,1));
						}
						rc["ShortName"]=ShortName;
					}
					if(!rc.Fields.Contains("Owner"))
					{
						rc["Owner"]=Tools.UserId;
					}
					if(!rc.Fields.Contains("Type"))
					{
						rc["Type"]=0;
					}
					// A contact whose customer was not found is still accepted, with CustomerId 0.
					if(!rc.Fields.Contains("CustomerId") || rc["CustomerId"].ToString()=="")
					{
						rc["CustomerId"]=0;
					}
					// A contact with an empty name never reaches Save and falls through to the
					// final return false. Duplicate checks run as mobile, phone, email, each only
					// when its app setting is "1" and the field is non-empty, and stop at the
					// first Id other than "" or "0".
					if(contactName!="" && alpha!="")
					{
						string Filter="AppId="+Tools.AppId;
						string sqlChecksame="";
						bool hasSame=false;
						string contactId="0";
						if(rc.Fields.Contains("Mobile"))
						{
							if(Tools.GetAppValue("ContactCheckSame_Mobile")=="1" && rc["Mobile"].ToString()!="")
							{
								sqlChecksame=string.Format(" {0} And Mobile={1}",Filter,SqlHelper.SqlStr(rc["Mobile"].ToString()));
								contactId=SqlEntry.GetValue(db,DestTable,"Id",sqlChecksame).ToString();
								if(contactId!="" && contactId!="0")
								{
									hasSame=true;
									log.Write(contactName+"无法导入，手机重复。\r\n");
								}
							}
						}
						if(!hasSame && Tools.GetAppValue("ContactCheckSame_Tel")=="1" && rc.Fields.Contains("Tel"))
						{
							if(rc["Tel"].ToString()!="")
							{
								sqlChecksame=string.Format(" {0} And Tel={1}",Filter,SqlHelper.SqlStr(rc["Tel"].ToString()));
								contactId=SqlEntry.GetValue(db,DestTable,"Id",sqlChecksame).ToString();
								if(contactId!="" && contactId!="0")
								{
									hasSame=true;
									log.Write(contactName+"无法导入，座机重复。\r\n");
								}
							}
						}
						if(!hasSame && Tools.GetAppValue("ContactCheckSame_Email")=="1" && rc.Fields.Contains("Email"))
						{
							if(rc["Email"].ToString()!="")
							{
								sqlChecksame=string.Format(" {0} And Email={1}",Filter,SqlHelper.SqlStr(rc["Email"].ToString()));
								contactId=SqlEntry.GetValue(db,DestTable,"Id",sqlChecksame).ToString();
								if(contactId!="" && contactId!="0")
								{
									hasSame=true;
									log.Write(contactName+"无法导入，邮箱重复。\r\n");
								}
							}
						}
						if(!hasSame)
						{
							rc["AppId"]=Tools.AppId;
							rc.Save();
							return true;
						}
						return false;
					}
				}
				else if(DestTable=="Customer_Action")
				{
					// An action must belong to a resolved customer; the CustomerId conversion
					// yields 0 when no customer name matched, and such rows are rejected.
					if(!rc.Fields.Contains("CustomerId") || rc["CustomerId"].ToString()=="0" || rc["CustomerId"].ToString()=="")
					{
						log.Write("未找到对应的客户信息，无法导入\r\n");
						return false;
					}
					if(rc.Fields.Contains("SeaTypeName"))
					{
						rc.Fields.Remove("SeaTypeName");
					}
					if(rc.Fields.Contains("ActionDate"))
					{
						// An unparseable date falls back to the current time, as does a missing
						// ActionDate column.
						DateTime actionDate=TypeHelper.ConvertToDateTime(rc["ActionDate"].ToString(),DateTime.Now);
						rc["ActionDate"]=actionDate;
					}
					else
					{
						rc["ActionDate"]=DateTime.Now;
					}
					rc["AppId"]=Tools.AppId;
					// A ContactId of 0, meaning blank or unmatched, is stored as -1, as is a row
					// with no ContactId column.
					if(rc.Fields.Contains("ContactId"))
					{
						if(rc["ContactId"].ToString()=="0")
						{
							rc["ContactId"]="-1";
						}
					}
					else
					{
						rc["ContactId"]="-1";
					}
					rc.Save();
					return true;
				}
				else if(DestTable=="Sales_Product_List")
				{
					// Products require a name; with ReplaceImport an existing product is found by
					// Code first, then by Name, and the record is pointed at it.
					string productName="";
					if(rc.Fields.Contains("Name"))
					{
						productName=rc["Name"].ToString().Trim();
					}
					if(productName!="")
					{
						string InfoId="0";
						if(ReplaceImport)
						{
							if(rc.Fields.Contains("Code") && rc["Code"].ToString()!="")
							{
								InfoId=SqlEntry.GetValue(db,string.Format("Select Id From Sales_Product_List Where AppId={0} And Code={1}",Tools.AppId,SqlHelper.SqlStr(rc["Code"].ToString())),"0").ToString();
							}
							if(InfoId=="0")
							{
								InfoId=SqlEntry.GetValue(db,string.Format("Select Id From Sales_Product_List Where AppId={0} And Name={1}",Tools.AppId,SqlHelper.SqlStr(productName)),"0").ToString();
							}
							rc.ChangeId(int.Parse(InfoId));
						}
						
						rc["AppId"]=Tools.AppId;
						rc["Name"]=productName;
						// Default Type, Price and Cost of 0 are only set when the product is new
						// (InfoId "0") and the column was not mapped; otherwise Price and Cost are
						// re-parsed as double with 0 on failure.
						if(!rc.Fields.Contains("Type") && InfoId=="0")
						{
							rc["Type"]=0;
						}
						if(!rc.Fields.Contains("Price") && InfoId=="0")
						{
							rc["Price"]=0;
						}
						else
						{
							rc["Price"]=TypeHelper.ConvertToDouble(rc["Price"].ToString(),0);
						}
						if(!rc.Fields.Contains("Cost") && InfoId=="0")
						{
							rc["Cost"]=0;
						}
						else
						{
							rc["Cost"]=TypeHelper.ConvertToDouble(rc["Cost"].ToString(),0);
						}
						rc.Save();
						return true;
					}
				}
			}
			catch(Exception e)
			{
				// Any exception from mapping, lookup or saving ends here; its message is logged
				// and the row counts as failed.
				log.Write(e.Message);	
			}
			// Also reached by rows rejected without an explicit return: empty contact or product
			// names, contacts whose first letter came back empty, and destination tables not
			// handled above.
			return false;
		}
		
		public event ImportEventHandler ImportEvent;
		public event ImportRowEventHandler ImportRowEvent;
		/// <summary>
		/// Read by the StartImport loop before each row and set through Stop.
		/// </summary>
		public bool Stopped;
		
		/// <summary>
		/// The import thread ends at the next row and writes the cancel line itself, since it owns the log.
		/// </summary>
		public void Stop()
		{
			Stopped=true;
		}

		/// <summary>
		/// Reports TotalRow and the CurrentRow counter advanced by ImportRow together with this
		/// row's result; nothing is raised when no handler is attached.
		/// </summary>
		private void OnImportRow(bool Succeed)
		{
			if(ImportRowEvent!=null)
			{
				ImportRowEvent(TotalRow,CurrentRow,Succeed);
			}
		}
		
		private void OnImportEvent(string Message)
		{
			if(ImportEvent!=null)
			{
				ImportEvent(Message);
			}				
		}
	}
}
