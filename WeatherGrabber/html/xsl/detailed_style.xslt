<?xml version="1.0" encoding="utf-8"?>
<!-- The next 10 days (dayd=10) of one place, each with its day and night part. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" />
  <xsl:template match="/weather">
    <html>
      <head><title>Detailed Forecast</title></head>
      <body style="font-family: Verdana; font-size: 10pt">
        <h3><xsl:value-of select="loc/dnam" /></h3>
        <xsl:for-each select="dayd/day">
          <p>
            <b><xsl:value-of select="@t" />&#160;<xsl:value-of select="@dt" /></b>
            (high <xsl:value-of select="hi" />&#176;<xsl:value-of select="/weather/head/ut" />,
            low <xsl:value-of select="low" />&#176;<xsl:value-of select="/weather/head/ut" />)<br />
            Day: <xsl:value-of select="part[@p='d']/t" /><br />
            Night: <xsl:value-of select="part[@p='n']/t" />
          </p>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
