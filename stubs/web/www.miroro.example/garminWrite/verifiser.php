<html xmlns="http://www.w3.org/1999/xhtml">
<!-- Stand-in for the subscriber (licence) check: it always refuses and sends the browser on to the front page. -->
<head><meta http-equiv="refresh" content="0; url=/hoved.html"/><title>Miroro</title></head>
<body><p>GPS-en er ikke registrert som abonnent.</p></body>
</html>
