/*
 * Checks the XML flow objects and the field collection. A WebFlow with steps and actions is
 * written to XML, flattened and partly unescaped, then read back and compared field by field
 * through reflection. Broken XML must throw. An XmlFieldCollection is probed for key lookups and
 * for the column lists it builds for SQL inserts and updates.
 */
using System;
using obsaNo.WorkFlow;
using obsaNo.WorkFlow.XmlObject;
using Xunit;

namespace obsaNo.WorkFlow.Tests
{
    public class XmlObjectTests
    {
        [Fact]
        public void FlowRoundTripsThroughStrippedAndUnescapedXml()
        {
            WebFlow flow = new WebFlow();
            // The name carries markup characters and quotes, so the reading side has to cope with
            // them.
            flow.flowName = "请假 <审批> & \"流程\"";
            XmlStep step = new XmlStep();
            step.text = "开始";
            step.multiSign = true;
            step.permissionId = 3;
            step.stepHours = 48;
            step.userId = "1,2";
            step.nodeShape = "Ellipse";
            step.x = 10.25f;
            // One third has no exact float form, so an equal value after the round trip shows
            // nothing was lost in writing it.
            step.y = 1f / 3f;
            step.width = 80;
            step.height = 40.5f;
            flow.Steps.Add(step);
            // A second step keeps its defaults: it comes back with a null shape and an empty text.
            flow.Steps.Add(new XmlStep());
            XmlAction action = new XmlAction();
            action.from = "开始";
            action.to = "结束";
            // The filter holds a CDATA end marker.
            action.actionFilter = "[Days] > 3 And [Name] <> 'a]]>b'";
            action.linkWidth = 2;
            flow.Actions.Add(action);

            // Line breaks, form feeds and tabs are stripped, and three entities are turned back
            // into characters.
            string xml = flow.ToXmlString().Replace("\r", "").Replace("\n", "").Replace("\f", "").Replace("\t", "");
            xml = xml.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"");
            WebFlow back = new WebFlow();
            back.FromXmlString(xml);

            Assert.Equal(flow.flowName, back.flowName);
            Assert.Equal(2, back.Steps.Count);
            Assert.Equal(1, back.Actions.Count);
            // Reflection walks every public field, so a newly added field is compared with no edit
            // here.
            foreach (var field in typeof(XmlStep).GetFields())
            {
                Assert.Equal(field.GetValue(flow.Steps[0]), field.GetValue(back.Steps[0]));
                Assert.Equal(field.GetValue(flow.Steps[1]), field.GetValue(back.Steps[1]));
            }
            foreach (var field in typeof(XmlAction).GetFields())
                Assert.Equal(field.GetValue(action), field.GetValue(back.Actions[0]));
            Assert.Null(back.Steps[1].nodeShape);
            Assert.Equal("", back.Steps[1].text);
        }

        [Fact]
        public void MalformedFlowXmlIsRejected()
        {
            Assert.ThrowsAny<System.Xml.XmlException>(() => new WebFlow().FromXmlString("<WebFlow><Steps></WebFlow>"));
        }

        [Fact]
        public void FieldLookupsMatchTheKeyAndMissIsMinusOne()
        {
            XmlFieldCollection fields = new XmlFieldCollection("Customer_List");
            fields.Add("Name", "张三");
            fields.Add("Owner", 5);
            Assert.Equal(1, fields.IndexOf("Owner"));
            // The lookup ignores case, so "name" finds "Name".
            Assert.True(fields.Contains("name"));
            Assert.Equal(-1, fields.IndexOf("Phone"));
            Assert.False(fields.Contains("Phone"));
            // Removing a missing key leaves the count at two.
            fields.Remove("Phone");
            Assert.Equal(2, fields.Count);
            fields.Remove("Name");
            Assert.Equal(1, fields.Count);
            Assert.Equal(5, fields["Owner"].Value);
        }

        [Fact]
        public void InsertAndUpdateFormatsSkipReadOnlyOnUpdateAndBracketEnd()
        {
            XmlFieldCollection fields = new XmlFieldCollection();
            Assert.Equal("", fields.InsertFormat);
            fields.Add("Id", 7);
            fields["Id"].ReadOnly = true;
            fields.Add("Name", "O'Neil");
            fields.Add("End", true);
            fields.Add("Memo", null);
            // End is bracketed, text gets N and a doubled quote, true is 1 and null is ''. The
            // read-only Id stays in the insert but is left out of the update.
            Assert.Equal("(Id,Name,[End],Memo) Values (7,N'O''Neil',1,'')", fields.InsertFormat);
            Assert.Equal("Name=N'O''Neil',[End]=1,Memo=''", fields.UpdateFormat);
        }
    }
}
