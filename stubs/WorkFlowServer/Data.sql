-- Stand-in for the application server's CRM database: its first data.
INSERT INTO System_App (Id, Name, RootName, CustomerCheckSame_Name, CustomerCheckSame_Mobile, ContactCheckSame_Mobile)
  VALUES (1, 'CRM', '示例公司', 1, 1, 1);
INSERT INTO Team_Roles (Id, AppId, Name) VALUES (1, 1, '管理员'), (2, 1, '普通用户');
INSERT INTO Team_UserGroups (Id, AppId, ParentId, Name, ManagerId) VALUES (1, 1, 0, '总经办', 1), (2, 1, 0, '销售部', 2), (3, 1, 2, '销售一组', 3);
INSERT INTO Share_Type (Id, AppId, Type, Name, SortIndex) VALUES (1, 1, 'TitleType', '总经理', 1), (2, 1, 'TitleType', '销售经理', 2),
  (3, 1, 'TitleType', '销售代表', 3), (4, 1, 'CustomerType', '普通客户', 1), (5, 1, 'CustomerType', '重要客户', 2),
  (6, 1, 'CustomerOrigin', '电话营销', 1), (7, 1, 'ActionType', '电话', 1), (8, 1, 'ContactType', '决策人', 1);
INSERT INTO Share_Area (Id, ParentId, Text, SortIndex) VALUES (1, 0, '中国－北京', 1), (2, 1, '中国－北京－朝阳区', 1);
-- Passwords are stored as the designer sends them; Tools.GetPublicKey's DES only protects Options.xml.
INSERT INTO System_Users (Id, AppId, Account, Password, Name, GroupId, RoleId, TitleId, ShowImport) VALUES
  (1, 1, 'admin', 'admin', '管理员', 1, 1, 1, 1), (2, 1, 'zhangsan', '123456', '张三', 2, 2, 2, 0), (3, 1, 'lisi', '123456', '李四', 3, 2, 3, 0);
INSERT INTO Team_Rights (Id, AppId, Name) VALUES (1, 1, '查看'), (2, 1, '编辑'), (3, 1, '审批');
INSERT INTO Form_List (Id, AppId, Name, Category) VALUES (1, 1, '请假申请', 'WorkFlow'), (2, 1, '费用报销', 'WorkFlow'), (3, 1, '客户资料', 'Customer');
INSERT INTO Form_Fields (FormId, Name, Caption, Type, Expression, IsFilter) VALUES
  (1, 'Days', '请假天数', 'Number', '', 1), (1, 'Title', '请假事由', 'Text', '', 1),
  (2, 'Amount', '报销金额', 'Number', '', 1), (2, 'Title', '报销事由', 'Text', '', 1);
INSERT INTO Customer_SeaType (Id, AppId, Name) VALUES (1, 1, '公共客户池');
INSERT INTO Market_List (Id, AppId, Name) VALUES (1, 1, '春季展会');
INSERT INTO Sales_Product_Type (Id, AppId, Name) VALUES (1, 1, '软件'), (2, 1, '服务');
INSERT INTO System_Serial_Number (AppId, Type, Category, Express, Length, SortIndex) VALUES
  (1, 'Customer', '1', 'KH', 0, 1), (1, 'Customer', '3', '', 4, 2), (1, 'Customer', '8', '', 4, 3);
