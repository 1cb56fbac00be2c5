<?xml version="1.0" encoding="utf-8"?>
<!-- The system grade report: each grade of the report's system, its weakest component and its description. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="no"/>
  <xsl:template match="/Report">
    <xsl:variable name="system" select="Baselines/Baseline[1]"/>
    <html>
      <head><title><xsl:value-of select="$system/Name"/></title></head>
      <body>
        <h1><xsl:value-of select="$system/Name"/></h1>
        <table border="1">
          <tr><th>Grade</th><th>Value</th><th>Weakest Component</th><th>Comment</th></tr>
          <xsl:for-each select="SystemGrades/SystemGradeCalculation">
            <tr>
              <td><xsl:value-of select="GradeName"/></td>
              <td><xsl:value-of select="format-number(SystemGrade, '0.0')"/></td>
              <td>
                <xsl:choose>
                  <xsl:when test="ComponentWithLowestGrade &gt;= 0">
                    <xsl:value-of select="$system/Results/CompositeResult[ID = current()/ComponentWithLowestGrade]/Header"/>
                    (<xsl:value-of select="format-number(LowestComponentGrade, '0.0')"/>)
                  </xsl:when>
                  <xsl:otherwise>N/A</xsl:otherwise>
                </xsl:choose>
              </td>
              <td><xsl:value-of select="GradeDescription"/></td>
            </tr>
          </xsl:for-each>
        </table>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
