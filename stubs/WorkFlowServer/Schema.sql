-- Stand-in for the application server's CRM database: the SQLite schema of every table and view the
-- designer's SQL names. The server creates the database from this file and Data.sql when it is missing.
CREATE TABLE System_App (Id INTEGER PRIMARY KEY, Name TEXT, RootName TEXT, CustomerCheckSame_Name INTEGER DEFAULT 1,
  CustomerCheckSame_Tel INTEGER DEFAULT 0, CustomerCheckSame_Mobile INTEGER DEFAULT 0, CustomerCheckSame_Email INTEGER DEFAULT 0,
  CustomerCheckSame_Address INTEGER DEFAULT 0, CustomerSameCheckRule INTEGER DEFAULT 0, ContactCheckSame_Mobile INTEGER DEFAULT 0,
  ContactCheckSame_Tel INTEGER DEFAULT 0, ContactCheckSame_Email INTEGER DEFAULT 0);
CREATE TABLE System_Users (Id INTEGER PRIMARY KEY, AppId INTEGER, Account TEXT, Password TEXT, Name TEXT, GroupId INTEGER,
  RoleId INTEGER, TitleId INTEGER, ShowImport INTEGER DEFAULT 0);
CREATE TABLE System_Serial_Number (Id INTEGER PRIMARY KEY, AppId INTEGER, Type TEXT, Category TEXT, Express TEXT, Length INTEGER, SortIndex INTEGER);
CREATE TABLE System_CustomFields (Id INTEGER PRIMARY KEY, AppId INTEGER, TableName TEXT, CustomFieldName TEXT, CustomFieldCaption TEXT,
  FieldType TEXT, Visible INTEGER DEFAULT 1);
CREATE TABLE Team_UserGroups (Id INTEGER PRIMARY KEY, AppId INTEGER, ParentId INTEGER, Name TEXT, ManagerId INTEGER);
CREATE TABLE Team_Roles (Id INTEGER PRIMARY KEY, AppId INTEGER, Name TEXT);
CREATE TABLE Team_Rights (Id INTEGER PRIMARY KEY, AppId INTEGER, Name TEXT);
CREATE TABLE Share_Type (Id INTEGER PRIMARY KEY, AppId INTEGER, Type TEXT, Name TEXT, Color TEXT, SortIndex INTEGER DEFAULT 0);
CREATE TABLE Share_Area (Id INTEGER PRIMARY KEY, ParentId INTEGER, Text TEXT, SortIndex INTEGER DEFAULT 0);
CREATE TABLE Form_List (Id INTEGER PRIMARY KEY, AppId INTEGER, Name TEXT, Category TEXT);
CREATE TABLE Form_Fields (Id INTEGER PRIMARY KEY, FormId INTEGER, Name TEXT, Caption TEXT, Type TEXT, Expression TEXT, IsFilter INTEGER DEFAULT 0);
CREATE TABLE WorkFlow_Node_Settings (Id INTEGER PRIMARY KEY, AppId INTEGER, FormId INTEGER, Name TEXT, FlowXml TEXT, FlowImage BLOB,
  CreateDate TEXT DEFAULT (datetime('now','localtime')));
CREATE TABLE WorkFlow_Node_Actions (Id INTEGER PRIMARY KEY, SettingId INTEGER, FromNode TEXT, ToNode TEXT, Name TEXT, ActionFilter TEXT);
CREATE TABLE WorkFlow_List (Id INTEGER PRIMARY KEY, AppId INTEGER, FormId INTEGER, SettingId INTEGER, Title TEXT, Days REAL, Amount REAL,
  Status INTEGER DEFAULT 0, CreateOwner INTEGER, CreateDate TEXT DEFAULT (datetime('now','localtime')));
CREATE TABLE Customer_SeaType (Id INTEGER PRIMARY KEY, AppId INTEGER, Name TEXT);
CREATE TABLE Market_List (Id INTEGER PRIMARY KEY, AppId INTEGER, Name TEXT);
CREATE TABLE Customer_List (Id INTEGER PRIMARY KEY, AppId INTEGER, Name TEXT, Number TEXT, Spell TEXT, Alpha TEXT, FullSpell TEXT, ShortName TEXT,
  Contact TEXT, Mobile TEXT, Tel TEXT, Email TEXT, WebSite TEXT, Address TEXT, Area1 INTEGER, Area2 INTEGER, Area3 INTEGER,
  Type INTEGER, OriginType INTEGER, Label TEXT, Memo TEXT, Owner INTEGER, ServiceUser INTEGER, SeaType INTEGER, MarketId INTEGER,
  IsPublic INTEGER DEFAULT 0, PersonalCustomer INTEGER DEFAULT 0, GroupId INTEGER, CreateUser INTEGER, LastActionDate TEXT,
  CreateDate TEXT DEFAULT (datetime('now','localtime')), UpdateDate TEXT);
CREATE TABLE Customer_Contact (Id INTEGER PRIMARY KEY, AppId INTEGER, Name TEXT, Alpha TEXT, ShortName TEXT, CustomerId INTEGER, Type INTEGER,
  Title TEXT, GroupName TEXT, Mobile TEXT, Tel TEXT, Email TEXT, Address TEXT, Birthday TEXT, Sex INTEGER, Label TEXT, Memo TEXT, Owner INTEGER,
  CreateUser INTEGER, CreateDate TEXT DEFAULT (datetime('now','localtime')));
CREATE TABLE Customer_Action (Id INTEGER PRIMARY KEY, AppId INTEGER, CustomerId INTEGER, ContactId INTEGER, ProjectId INTEGER,
  Type INTEGER, ActionDate TEXT, Memo TEXT, UserId INTEGER, CreateDate TEXT DEFAULT (datetime('now','localtime')));
CREATE TABLE Project_List (Id INTEGER PRIMARY KEY, AppId INTEGER, Name TEXT, CustomerId INTEGER, CreateDate TEXT DEFAULT (datetime('now','localtime')));
CREATE TABLE Sales_Order_List (Id INTEGER PRIMARY KEY, AppId INTEGER, Name TEXT, Number TEXT, CustomerId INTEGER, CreateDate TEXT DEFAULT (datetime('now','localtime')));
CREATE TABLE Sales_Product_Type (Id INTEGER PRIMARY KEY, AppId INTEGER, Name TEXT);
CREATE TABLE Sales_Product_List (Id INTEGER PRIMARY KEY, AppId INTEGER, Name TEXT, Code TEXT, Type INTEGER, Price REAL, Cost REAL,
  Unit TEXT, Memo TEXT, CreateDate TEXT DEFAULT (datetime('now','localtime')));
CREATE VIEW Customer_List_View AS SELECT c.*, s.Name AS SeaTypeName FROM Customer_List c LEFT JOIN Customer_SeaType s ON s.Id = c.SeaType;
CREATE VIEW Customer_Contact_View AS SELECT c.*, l.Name AS CustomerName FROM Customer_Contact c LEFT JOIN Customer_List l ON l.Id = c.CustomerId;
CREATE VIEW sysobjects AS SELECT rowid AS id, name, CASE type WHEN 'table' THEN 'U' ELSE 'V' END AS xtype
  FROM sqlite_master WHERE type IN ('table', 'view') AND name NOT LIKE 'sqlite%';
