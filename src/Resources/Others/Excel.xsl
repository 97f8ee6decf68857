<?xml version="1.0" encoding="utf-8"?>
<!-- Turns a grid's submitted rows (<records><record><Field>value</Field>...</record></records>) into
     an Excel 2003 XML worksheet: a header row of the first record's field names, then one row per record. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
    xmlns="urn:schemas-microsoft-com:office:spreadsheet" xmlns:ss="urn:schemas-microsoft-com:office:spreadsheet">
  <xsl:output method="xml" encoding="utf-8" indent="no" />
  <xsl:template match="/">
    <xsl:processing-instruction name="mso-application">progid="Excel.Sheet"</xsl:processing-instruction>
    <Workbook>
      <Styles>
        <Style ss:ID="Header"><Font ss:Bold="1" /></Style>
      </Styles>
      <Worksheet ss:Name="Sheet1">
        <Table>
          <Row>
            <xsl:for-each select="/records/record[1]/*">
              <Cell ss:StyleID="Header"><Data ss:Type="String"><xsl:value-of select="local-name()" /></Data></Cell>
            </xsl:for-each>
          </Row>
          <xsl:for-each select="/records/record">
            <Row>
              <xsl:for-each select="*">
                <Cell>
                  <xsl:choose>
                    <xsl:when test="string(number(.)) != 'NaN'"><Data ss:Type="Number"><xsl:value-of select="." /></Data></xsl:when>
                    <xsl:otherwise><Data ss:Type="String"><xsl:value-of select="." /></Data></xsl:otherwise>
                  </xsl:choose>
                </Cell>
              </xsl:for-each>
            </Row>
          </xsl:for-each>
        </Table>
      </Worksheet>
    </Workbook>
  </xsl:template>
</xsl:stylesheet>
