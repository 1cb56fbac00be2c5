<?xml version="1.0" encoding="utf-8"?>
<!-- The system grades as CSV: a header line, then a line for each system and grade. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="text" encoding="utf-8"/>
  <xsl:template match="/Report">
    <xsl:text>System,Grade,Value&#10;</xsl:text>
    <xsl:for-each select="SystemGrades/SystemGradeCalculation">
      <xsl:text>"</xsl:text><xsl:value-of select="/Report/Baselines/Baseline[GUID = current()/BaselineGUID]/Name"/><xsl:text>","</xsl:text>
      <xsl:value-of select="GradeName"/><xsl:text>",</xsl:text>
      <xsl:value-of select="format-number(SystemGrade, '0.0')"/>
      <xsl:text>&#10;</xsl:text>
    </xsl:for-each>
  </xsl:template>
</xsl:stylesheet>
