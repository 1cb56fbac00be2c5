<?xml version="1.0" encoding="utf-8"?>
<!-- The overview report: each system's results whose ID is under 10, the result charts and the system grades. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="no"/>
  <xsl:variable name="results" select="/Report/Baselines/Baseline[1]/Results/CompositeResult[ID &lt; 10]"/>
  <xsl:template match="/Report">
    <html>
      <head><title>Benchmark Report</title></head>
      <body>
        <h1>Benchmark Report</h1>
        <table border="1">
          <tr>
            <th>System</th>
            <xsl:for-each select="$results">
              <th><xsl:value-of select="Root/Header"/> (<xsl:value-of select="Root/Unit"/>)</th>
            </xsl:for-each>
          </tr>
          <xsl:for-each select="Baselines/Baseline">
            <xsl:variable name="system" select="."/>
            <tr>
              <td><xsl:value-of select="Name"/></td>
              <xsl:for-each select="$results">
                <td><xsl:value-of select="$system/Results/CompositeResult[ID = current()/ID]/Root/Value"/></td>
              </xsl:for-each>
            </tr>
          </xsl:for-each>
        </table>
        <xsl:for-each select="Baselines/Baseline[1]/Results/CompositeResult">
          <h2><xsl:value-of select="Header"/></h2>
          <img src="graphs/{ID}.jpg" alt="{Header}"/>
        </xsl:for-each>
        <h2>System Grades</h2>
        <table border="1">
          <tr><th>System</th><th>Grade</th><th>Value</th></tr>
          <xsl:for-each select="SystemGrades/SystemGradeCalculation">
            <tr>
              <td><xsl:value-of select="/Report/Baselines/Baseline[GUID = current()/BaselineGUID]/Name"/></td>
              <td><xsl:value-of select="GradeName"/></td>
              <td><xsl:value-of select="format-number(SystemGrade, '0.0')"/></td>
            </tr>
          </xsl:for-each>
        </table>
        <xsl:for-each select="SystemGrades/SystemGradeCalculation[not(GradeName = preceding-sibling::SystemGradeCalculation/GradeName)]">
          <h3><xsl:value-of select="GradeName"/></h3>
          <img src="graphs/system{GradeName}.jpg" alt="{GradeName}"/>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
